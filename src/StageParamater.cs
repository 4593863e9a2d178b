using UnityEngine;

/********************
@brief   ステージのパラメータ
@details ステージに関するパラメータをまとめてます
*********************/
public class StageParamater
{
	/// <summary>
	/// Stage kind. Normal is 0 and Extra is 1.
	/// </summary>
	public enum paramater
	{
		Normal,	//!< 通常ステージ
		Extra,	//!< エクストラステージ
	};
}
