using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タスクベース.
/// </summary>
public class TaskBase
{
	private bool m_isEnd;
	private List<TaskBase> m_taskList;
    
	public TaskBase()
	{
		m_taskList = new List<TaskBase>();
	}

	/// <summary>
	/// タスクの更新. Update is called once per frame.
	/// </summary>
	public virtual void Update()
	{
	}

	/// <summary>
	/// タスクのUpdate後の更新. LateUpdate is called after Update each frame.
	/// </summary>
	public virtual void LateUpdate()
	{
	}

	/// <summary>
	/// 固定化された更新. For physics.
	/// </summary>
	public virtual void FixedUpdate()
	{
	}

	/// <summary>
	/// ポーズ.
	/// </summary>
	/// <param name='pause'>
	/// ポーズフラグ.
	/// </param>
	public virtual void Pause( bool pause )
	{
	}

	/// <summary>
	/// 当タスクを終了する.
	/// </summary>
	public void SetEnd()
	{
		m_isEnd = true;
	}

	/// <summary>
	/// 当タスクが終了しているか.
	/// </summary>
	/// <returns><c>true</c>, if end was ised, <c>false</c> otherwise.</returns>
	public bool IsEnd()
	{
		return m_isEnd;
	}

	/// <summary>
	/// 当タスクの子タスクを追加する.
	/// </summary>
	/// <param name='t'>
	/// タスク.
	/// </param>
	/// <typeparam name='T'>
	/// 型.
	/// </typeparam>
	protected T AddTask<T>(T t) where T : TaskBase
	{
		m_taskList.Add(t);
		return t;
	}

	/// <summary>
	/// 当タスクの子タスクを更新する.
	/// </summary>
	protected void updateChildTask()
	{
		if (m_taskList.Count == 0)
		{
			return;
		}

		var removeTaskList = new List<TaskBase>();

        // タスクリストのタスクを処理する
		foreach (TaskBase task in m_taskList)
		{
			// 既に終了しているタスクは更新しない
			if (task.IsEnd())
			{
                removeTaskList.Add(task);
				continue;
			}

            task.Update();
			if (!task.IsEnd())
			{
				task.updateChildTask();
			}
			else
            {
                removeTaskList.Add(task);
            }
		}

        // 終了したタスクを削除
		foreach (TaskBase p in removeTaskList)
		{
			m_taskList.Remove(p);
		}
	}

	/// <summary>
	/// 当タスクの子タスクをLateUpdateする.
	/// </summary>
	protected void lateUpdateChildTask()
	{
		if (m_taskList.Count == 0)
		{
			return;
		}

		// タスクリストのタスクを処理する
		foreach (TaskBase task in m_taskList)
		{
			task.LateUpdate();
			if (!task.IsEnd())
			{
				task.lateUpdateChildTask();
			}
		}
	}
	
	/// <summary>
	/// 当タスクの子タスクをFixedUpdateする.
	/// </summary>
	protected void fixedUpdateChildTask()
	{
		if (m_taskList.Count == 0)
		{
			return;
		}

		// タスクリストのタスクを処理する
		foreach (TaskBase task in m_taskList)
		{
			task.FixedUpdate();
			if (!task.IsEnd())
			{
				task.fixedUpdateChildTask();
			}
		}
	}

	/// <summary>
	/// 当タスクの子タスクをポーズする.
	/// </summary>
	/// <param name='pause'>
	/// ポーズフラグ.
	/// </param>
	protected void pauseChildTask( bool pause )
	{
		if (m_taskList.Count == 0)
		{
			return;
		}

		// タスクリストのタスクを処理する
		foreach (TaskBase task in m_taskList)
		{
			task.Pause( pause );

			if( !task.IsEnd() ) {
				task.pauseChildTask( pause );
			}
		}
	}
}
