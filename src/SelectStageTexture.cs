/*
 * Shows a preview picture of the selected stage. It picks the first "StageTexture/Capture" sprite
 * whose name contains StageManager.GetStage()[select.Number], and fades the material's _alpha
 * together with the StageName text. The preview fades out while the map slides or a fade is
 * running, and is cleared during the intro or the fade-in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectStageTexture : MonoBehaviour
{
	private SelectStage select;
	private Sprite[] stages;
	private List<string> stageNames;
	private SpriteRenderer spriteRenderer;
	private Text stageText;

	// Use this for initialization
	void Start()
	{
		var trans = GameObject.Find("Box").transform;
		if (trans.GetComponent<SelectStage>() == null) return;

		select = trans.GetComponent<SelectStage>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		stageNames = new List<string>(StageManager.GetStage());
		stageText = GameObject.Find("StageName").GetComponent<Text>();

		TextAlpha(0f);
		StageTexture();
	}

	// Update is called once per frame
	void Update()
	{
		if (select == null) return;

		if (!select.InitMove || !GameObject.Find("FadeIn").GetComponent<WipeFade>().fadeFinish)
		{
			//init時非表示
			spriteRenderer.sprite = null;
			// A rate of 0 freezes the alpha, while the sprite itself is removed at once.
			MaterialSet(.0f);
			return;
		}
		StageRenderer();
	}

	//ステージの画像を探す
	private void StageTexture()
	{
		stages = Resources.LoadAll<Sprite>("StageTexture/Capture");
	}

	//StageTextureの処理
	private void StageRenderer()
	{
		if (spriteRenderer == null) return;

		if (select.IsMove || !select.InitMove || select.Fade)
		{
			//フェードアウト
			MaterialSet(-3.0f);
			return;
		}

		Sprite spr = null;
		foreach (var texture in stages)
		{
			// If no sprite matches, the sprite is set to null.
			if (texture.ToString().Contains(stageNames[select.Number]))
			{
				spr = texture;
				break;
			}
		}
		//フェードイン & ステージ画像セット
		MaterialSet(51f);
		spriteRenderer.sprite = spr;
	}

	//マテリアルの変更設定を行う
	private void MaterialSet(float num)
	{
		// The rate is clamped to ±1 per second, so 51 fades in over one second and -3 fades out
		// over one second.
		num = Mathf.Clamp(num, -1, 1f);
		Material mat = spriteRenderer.material;
		float alpha = mat.GetFloat("_alpha");
		alpha += Time.deltaTime * num;
		alpha = Mathf.Clamp(alpha, 0f, 1f);

		mat.SetFloat("_alpha", alpha);
		TextAlpha(alpha);
	}

	//ステージ名とステージ背景を同時に眺める場合は
	private void TextAlpha(float alpha)
	{
		Color color = stageText.color;
		color.a = alpha;
		stageText.color = color;
	}
}
