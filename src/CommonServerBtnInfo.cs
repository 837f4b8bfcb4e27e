/*
 * Holds a begin and end integer pair on a component, read and written through plain properties
 * with no checks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这个类主要的作用就是讲服务器按钮范围赋值到按钮上
/// </summary>
public class CommonServerBtnInfo:ComponentBase
{
	private int m_begin;
	private int m_End;
	public int Begin
	{
		get { return m_begin; }
		set { m_begin = value; }
	}
	public int End
	{
		get { return m_End; }
		set { m_End = value; }
	}
}
