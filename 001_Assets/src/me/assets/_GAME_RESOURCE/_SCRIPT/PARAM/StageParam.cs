/*
 * Plain data records for stage tuning: shared angle and score values, per-spawn settings,
 * per-stage time limits and rank thresholds, entry timing, and a table of up to six pattern
 * choices. Only ParamStage and ParamUsaPattern carry logic. That logic is switch lookups that map
 * a rank or an index onto numbered fields, returning 0 for anything unmatched.
 */
using LitJson;

public class ParamCommonStg
{
	public double leaveAng;
	public double bestLeaveAng;
	public int leaveAddMoveVal;
	public double leaveRateMin;
	public double leaveRateMax;
	public double leaveBestRateMin;
	public double leaveBestRateMax;
	public int bubbleBonusScore;
	public int usaScore;
	public int usaFlyScore;
	public int usaArcScore;
	public int usaAtugiScore;
	public int usaNijiScore;
}

public class ParamUsa
{
	public double entryTime;			// 登場時間
	public int posX;					// 出現位置X
	public int rndValX;				// 出現位置(X)ランダム加算値
	public int posY;					// 出現位置Y
	public int rndValY;				// 出現位置(Y)ランダム加算値
	public double animSpeed;				// 再生速度調整値
	public int moveSpeedX;				// 移動速度X
	public int moveSpeedY;				// 移動速度Y
	public int initAng;				// 出現時の初期角度
	public int rotAng;					// 1フレーム毎の変化角度
	public int frip;					// 反転方法
	public int hukuNum;				//モデル上の服の番号
	public int atugiLastPoint;			// 最後の判定点
	public int usaMoveType;			// 移動タイプ
	public int colorID;				// 蛍の色(投げるバブルの色)タイプ
	public int hukuPicID;
}


/// <summary>
/// Carries the same last three fields as ParamUsa (move type, color and costume picture ID) as a
/// record of its own.
/// </summary>
public class ParamStgUsaCosParam
{
	public int usaMoveType;				// 移動タイプ
	public int colorID;				// 蛍の色(投げるバブルの色)タイプ
	public int hukuPicID;
}

public class ParamStage
{
	public int time;					// 制限時間
	public int normaS;					// ＳランクNorma
	public int normaA;					// ＡランクNorma
	public int normaB;					// ＢランクNorma
	public double stgRate;					// 成功率(100分率)
	public int rankBonusS;				// Ｓランクボーナス
	public int rankBonusA;				// Ａランクボーナス
	public int rankBonusB;				// Ｂランクボーナス
	public int nomissBonus;			// ノーミスボーナス
	public double bubbleSpd;					// バブル移動速度
	public double bubbleSpdS;				// バブル移動速度 S指定
	public double nijiUsaInterval;			// 虹蛍発生時間間隔
	public double nijiUsaTime;				// 虹蛍残り時間
	public int bonusBubbleMin;			// ボーナスムービー再生～特別なバブルまでの最小間隔
	public int bonusBubbleMax;			// ボーナスムービー再生～特別なバブルまでの最大間隔
	public int bubbleAddTimeMin;		// 時間延長バブルの最小加算時間
	public int bubbleAddTimeMax;		// 時間延長バブルの最大加算時間
	public double rareBubbleOdds;			// レアバブル出現確率

	//--------------------------
	public int getRankNorma( ERank rank )
	{
		// Only S, A and B have norms. Any other ERank value returns 0.
		switch( rank ) {
		case ERank.S:	return normaS;
		case ERank.A:	return normaA;
		case ERank.B:	return normaB;
		}
		return 0;
	}
	/// <summary>
	/// Same mapping as getRankNorma, but for the bonus fields. Ranks other than S, A and B give 0.
	/// </summary>
	public int getRankBonus( ERank rank )
	{
		switch( rank ) {
		case ERank.S:	return rankBonusS;
		case ERank.A:	return rankBonusA;
		case ERank.B:	return rankBonusB;
		}
		return 0;
	}
}

public class ParamEntryPattern
{
	public int startTime;				// 開始時間
	public double interval;				// 登場間隔
	public int useUsaPtnID;			// 使用ウサパターンID
}

public class ParamUsaPattern
{
	/// <summary>
	/// Number of rate/pattern pairs. getRate and getUsePatternID accept indexes 0 through
	/// kMaxPatternTbl - 1.
	/// </summary>
	public const int kMaxPatternTbl = 6;
	/// <summary>
	/// rate_N pairs with usePatternID_N and both are read with the same index, e.g. index 3 gives
	/// rate_3 and usePatternID_3.
	/// </summary>
	public int rate_0;
	public int usePatternID_0;
	public int rate_1;
	public int usePatternID_1;
	public int rate_2;
	public int usePatternID_2;
	public int rate_3;
	public int usePatternID_3;
	public int rate_4;
	public int usePatternID_4;
	public int rate_5;
	public int usePatternID_5;
	//-----------------------------
	public int getRate( int no )
	{
		switch( no ) {
		case 0:	return rate_0;
		case 1:	return rate_1;
		case 2:	return rate_2;
		case 3:	return rate_3;
		case 4:	return rate_4;
		case 5:	return rate_5;
		}
		return 0;
	}
	/// <summary>
	/// Returns 0 for indexes outside 0–5, the same value an unset field holds.
	/// </summary>
	public int getUsePatternID( int no )
	{
		switch( no ) {
		case 0:	return usePatternID_0;
		case 1:	return usePatternID_1;
		case 2:	return usePatternID_2;
		case 3:	return usePatternID_3;
		case 4:	return usePatternID_4;
		case 5:	return usePatternID_5;
		}
		return 0;
	}
}
