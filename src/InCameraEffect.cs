/*
 * Shows and animates the sprite only while isInCamera is true; each value of that property runs
 * OnCameraEnter or OnCameraExit, and entering also spawns ShowParticle offset by particleOffset.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 画面内に入って炎えだす
/// </summary>
[ RequireComponent( typeof( SpriteRenderer ) ) ]
[ RequireComponent( typeof( SimpleAnimation ) ) ]
public class InCameraEffect : MonoBehaviour
{
	//エフェクトの情報
	SpriteRenderer sprRender;
	SimpleAnimation simpleAnim;
	public GameObject ShowParticle;

	//攻撃ブロック用のオフセットです
	public Vector2 particleOffset;

	//hide属性はインスペクターに見えないようにする機能https://docs.unity3d.com/ja/current/ScriptReference/HideInInspector.html
	[ HideInInspector ]
	public BoolReactiveProperty isInCamera = new BoolReactiveProperty( false );

	private void OnCameraEnter()
	{
		sprRender.enabled = true;
		simpleAnim.Play( simpleAnim.clip.name );

		if ( ShowParticle != null )
		{
			Instantiate( ShowParticle, transform.position + ( Vector3 )particleOffset, Quaternion.identity );
		}
	}

	void OnCameraExit()
	{
		sprRender.enabled = false;
		simpleAnim.Stop();
	}

	void Start()
	{
		sprRender = GetComponent<SpriteRenderer>();
		simpleAnim = GetComponent<SimpleAnimation>();

		// Subscribing pushes the current value at once, so the sprite starts hidden and its
		// animation stopped while isInCamera is false.
		isInCamera.Subscribe( a =>
		{
			if ( a ) OnCameraEnter(); else OnCameraExit();
		} ).AddTo( this );
	}
}
