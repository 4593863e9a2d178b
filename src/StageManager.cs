/*
 * Keeps stage progress in static state that lasts across scenes: per-stage clear and select flags,
 * extra-stage flags, the current stage number and a few game flags. Stage data comes from
 * line-based text assets under Resources/Text, and each line of SceneText is one stage, so its
 * line count sizes the clear and select lists. The flag lists are built lazily by their getters,
 * or all at once by ListInit, which first runs Init to reset the scalar fields and call
 * SaveScript.Set.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UniRx;

/********************
@brief   ステージマネージャー
@details ステージに関する情報
*********************/
public static class StageManager
{
	//! くりあしているかどうかのstatic変数
	static private List<bool> clears = null;

	//! selects 選択ウィンドウに出るステージたち
	static private List<bool> selects = null;

	//! extras EXTRAかどうか
	static private List<bool> extras = null;

	//! number ステージ番号
	static private int number = 0;

	static public bool gameInit = false;

	//! normalClear 通常クリアかどうかの判定
	static public bool normalClear = false;

	/// <summary>
	/// 外部参照用
	/// </summary>
	/// <value>The number.</value>
	static public int Number
	{
		get{ return number; }
		set{ number = value; }
	}

	/// <summary>
	/// 外部参照用
	/// </summary>
	/// <value>The clears.</value>
	static public List<bool> Clears
	{
		get
		{
			// Built on first use with one false per line of SceneText; the loop test calls
			// GetStageCount again on each pass, so the asset is read and split each time.
			if ( clears == null )
			{
				ClearSet();
			}
			return clears;
		}
		// Replaces the list as given; setting null makes the next get rebuild an all-false list.
		set{ clears = value; }
	}

	//! クリア項目初期化
	static private void ClearSet()
	{
		clears = new List<bool>();
		for ( int i = 0; i < GetStageCount(); ++i )
		{
			clears.Add( false );
		}
	}

	/// <summary>
	/// selectsの外部参照用
	/// </summary>
	/// <value>The selects.</value>
	static public List<bool> Selects
	{
		get
		{
			if ( selects == null ) SelectSet();
			return selects;
		}
		set{ selects = value; }
	}

	//! selects初期化
	static private void SelectSet()
	{
		selects = new List<bool>();
		for ( int i = 0; i < GetStageCount(); ++i )
		{
			selects.Add( false );
		}
	}

	/// <summary>
	/// There is no setter, so only ExtraSet fills this list, from the Extra text asset.
	/// </summary>
	static public List<bool> Extras
	{
		get
		{
			if ( extras == null ) ExtraSet();
			return extras;
		}
	}

	//================================//
	// StageNameSet.csで使われてる関数//
	//================================//
	public static int BaseCount()
	{
		string Text = Resources.Load( "Text/BaseText" ).ToString();
		StringReader reader = new StringReader( Text );
		List<string> list = new List<string>();

		// Peek returns -1 only at the end of the text, so every line is read; a trailing newline
		// adds no extra empty entry.
		while ( reader.Peek() >= 0 )
		{
			list.Add( reader.ReadLine() );
		}

		reader.Close();

		return list.Count;
	}

	//! ステージの数
	static public int Count
	{
		get
		{
			return GetStageCount();
		}
	}

	//! ステージ数
	static private int GetStageCount()
	{
		return GetStage().Length;
	}

	///ステージ一覧の取得
	static public string[] GetStage()
	{
		string Text = Resources.Load( "Text/SceneText" ).ToString();
		StringReader reader = new StringReader( Text );
		List<string> list = new List<string>();

		while ( reader.Peek() >= 0 )
		{
			list.Add( reader.ReadLine() );
		}

		reader.Close();

		return list.ToArray();
	}

	/// @details 通常クリアステージで一番最後のステージが返る。
	/// @return  int
	static public int NormalLast()
	{
		// With no extra lines the last stage index is Count - 1; otherwise it is the last
		// non-extra line. For flags false, false, true, false, true this returns 3, and it returns
		// -1 when every line is extra.
		if ( !Extras.Contains( true ) )
		{
			return Count - 1;
		}
		return Extras.LastIndexOf( false ) ;
	}

	//! EXTRAの番号だけをまとめる
	static private void ExtraSet()
	{
		string Text = Resources.Load( "Text/Extra" ).ToString();
		StringReader reader = new StringReader( Text );
		List<string> list = new List<string>();

		while ( reader.Peek() >= 0 )
		{
			list.Add( reader.ReadLine() );
		}

		extras = new List<bool>();
		for ( int i = 0; i < list.Count; ++i )
		{
			// A line counts as extra if it contains the exact text Extra anywhere in it,
			// case-sensitive.
			if ( list[ i ].Contains( "Extra" ) )
			{
				extras.Add( true );
			}
			else
			{
				extras.Add( false );
			}
		}
		reader.Close();
	}

	//! 分岐番号を返す
	/// @details テキスト内の分岐ステージで必要な要素。
	static private List<string> GetBranch()
	{
		string Text = Resources.Load( "Text/BranchText" ).ToString();
		StringReader reader = new StringReader( Text );
		List<string> list = new List<string>();

		while ( reader.Peek() >= 0 )
		{
			list.Add( reader.ReadLine() );
		}

		reader.Close();

		return list;
	}

	/// @details 引数の分岐ステージに繋がるステージ数の配列を返す。
	/// @return Int[]
	static public int[] GetBranchNumber( int number )
	{
		List<string> branch = GetBranch();
		// Each BranchText line is read as a label, a colon, then comma-separated numbers, and only
		// the part after the first colon is used. For "B:3,5," this gives 3 and 5. A line with no
		// colon makes the index throw, and a non-numeric entry makes ToInt32 throw.
		string numberText = branch[ number ].Split( ':' )[ 1 ];
		string[] numbers = numberText.Split( ',' );
		var list = new List<string>( numbers );
		list.RemoveAll( ( string s ) => { return s == string.Empty; } );
		numbers = list.ToArray();

		int[] value = new int[numbers.Length];

		for ( int i = 0; i < numbers.Length; ++i )
			value[ i ] = System.Convert.ToInt32( numbers[ i ] );
		return value;
	}

	//! 初期化
	static public void Init()
	{
		// extras is left as it is here; ListInit rebuilds it right after.
		clears = null;
		selects = null;
		number = 0;
		skipRemit = 10;
		gameInit = false;
		normalClear = false;

		SaveScript.Set();
	}

	//! リスト初期化
	static public void ListInit()
	{
		Init();
		// Init nulls the lists first, and these calls then rebuild them eagerly instead of waiting
		// for the getters.
		ClearSet();
		SelectSet();
		ExtraSet();
	}

	//! EXTRAを飛ばす猶予
	static public int skipRemit = 10;
}
