/*
 * Keeps two inspector lists of stage display names, one for the stage start screen and one
 * English, and writes them out as line-based text assets that are read back at run time. SizeSet
 * fits both lists to the number of lines in SceneText while keeping the entries already there,
 * NameReset blanks every entry, and NameSet writes both files. Line i of each output names the
 * stage on line i of SceneText.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StageNameSet : MonoBehaviour
{
	[ SerializeField ]
	[ Header( "プレイ開始時にステージで表示させるステージ名" ) ]
	List<string> sceneName = new List<string>();

	[ SerializeField ]
	[ Header( "英語版" ) ]
	List<string> engName = new List<string>();

	/// @details 出力
	public void NameSet()
	{
		Write();
	}

	//! サイズ取得
	public void SizeSet()
	{
		// Entries are kept by position: with 3 names and 5 stages the list becomes the 3 names
		// plus 2 empty strings, and with 7 names only the first 5 stay.
		var tmp = sceneName;
		sceneName = new List<string>();

		for ( int i = 0; i < Count(); ++i )
		{
			if ( i < tmp.Count )
			{
				sceneName.Add( tmp[ i ] );
			}
			else
			{
				sceneName.Add( string.Empty );
			}
		}

		tmp = engName;

		engName = new List<string>();

		for ( int i = 0; i < Count(); ++i )
		{
			if ( i < tmp.Count )
			{
				engName.Add( tmp[ i ] );
			}
			else
			{
				engName.Add( string.Empty );
			}
		}
	}

	//! リセット
	public void NameReset()
	{
		for( int i = 0; i < sceneName.Count; ++i )
		{
			sceneName[ i ] = string.Empty;
		}

		for(int i = 0; i < engName.Count; ++i )
		{
			engName[ i ] = string.Empty;
		}
	}

	//! テキストファイルに書き込み
	void Write()
	{
		StreamWriter writer;
		// The path is relative to the process working directory, and false overwrites any existing
		// file.
		writer = new StreamWriter( "Assets/Resources/Text/StageNameText.txt", false );

		foreach( string str in sceneName )
		{
			writer.WriteLine( str );
		}

		writer.Close();

		writer = new StreamWriter( "Assets/Resources/Text/StageEnglishNameText.txt", false );
		foreach( string str in engName )
		{
			writer.WriteLine( str );
		}
		writer.Close();
	}

	int Count()
	{

		string Text = Resources.Load("Text/SceneText").ToString();
		StringReader reader = new StringReader(Text);
		List<string> list = new List<string>();

		while (reader.Peek() >= 0)
		{
			list.Add(reader.ReadLine());
		}

		reader.Close();

		return list.Count;
	}

	//! ステージ名取得
	public List<string> GetSceneName
	{
		get
		{
			// Each read loads and splits the text asset again, so the caller gets a new list every
			// time.
			return StageNameText;
		}
	}

	List<string> StageNameText
	{
		get
		{
			string Text = Resources.Load( "Text/StageNameText" ).ToString();
			// When LanguageManager.Get() returns true, the English file is read instead.
			if ( LanguageManager.Get() )
			{
				Text = Resources.Load( "Text/StageEnglishNameText" ).ToString();
			}
			StringReader reader = new StringReader( Text );
			List<string> list = new List<string>();

			while ( reader.Peek() >= 0 )
			{
				list.Add( reader.ReadLine() );
			}

			reader.Close();

			return list;
		}
	}
}
