/*
 * Decides whether enough whole days have passed since a timestamp to lift a per-type restriction.
 * It also converts between DateTime and SimpleDateTime at minute precision.
 */
using UnityEngine;
using System;

public static class DateTimeDefine
{
	// 定義.
	public enum eType
	{
		Season	= 0,	// シーズンアイテム.
		SNSPost,		// SNS投稿.

		Max,
	};

	/// <summary>
	/// 解除日数取得.
	/// </summary>
	public static int GetUnlockDays( eType type )
	{ 
		switch( type )
		{ 
			case eType.Season:
			{
				return 1;
			}
			case eType.SNSPost:
			{
				return 1;
			}
		}
		// Max or any unlisted value needs 9999 elapsed days.
		return 9999;
	}

	/// <summary>
	/// 制限が解除される条件を満たしているかを取得.
	/// </summary>
	public static bool IsUnlock( eType type, ref DateTime timeStampDate )
	{
		int days = GetUnlockDays( type );
		TimeSpan diffTime = ( DateTime.UtcNow - timeStampDate );
		if( Debug.isDebugBuild )
		{ 
			Debug.Log( "TimeSpan.TotalDays = " + (int)diffTime.TotalDays );
		}

		// TotalDays is truncated, so 23 hours counts as 0 and fails a 1-day requirement. A
		// timestamp later than now gives a negative count and stays locked.
		if( days <= (int)diffTime.TotalDays )
		{ 
			return true;
		}
		return false;
	}

	/// <summary>
	/// SimpleDateTime を DateTimeに変換.
	/// </summary>
	public static DateTime Convert( SimpleDateTime fromTime )
	{
		if( fromTime == null )
		{ 
			// Null yields the default DateTime, midnight of 0001-01-01.
			return new DateTime();
		}
		// Values below range are raised, so year 0, month 0, day 0 becomes 1970-01-01.
		int year = (fromTime.year < 1970) ? 1970 : fromTime.year;
		int month = (fromTime.month < 1) ? 1 : fromTime.month;
		int day = (fromTime.day < 1) ? 1 : fromTime.day;

		return new DateTime(
			year,
			month,
			day,
			fromTime.hour, 
			fromTime.minute, 
			0 );
	}

	/// <summary>
	/// DateTime を SimpleDateTimeに変換
	/// </summary>
	public static SimpleDateTime Convert( DateTime fromTime )
	{
		// Seconds and smaller parts are dropped, so a round trip loses them.
		return new SimpleDateTime(
			fromTime.Year,
			fromTime.Month,
			fromTime.Day,
			fromTime.Hour, 
			fromTime.Minute );
	}
}
