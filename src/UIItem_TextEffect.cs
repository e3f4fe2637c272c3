/*
 * Floating text effect managed as a SwarmItem. If Localized is set, the label's text is used as a
 * localization key once on Awake. After the item enters FADED, it is killed after FadeTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class UIItem_TextEffect : SwarmItem
{	
	tk2dTextMesh TextLabel;
	
	public float FadeTime = 1.0f;
	public bool Localized = true;
	
	void Awake()
	{
		TextLabel = GetComponentInChildren<tk2dTextMesh>();
		if(Localized)
		{
			TextLabel.text = Localization.instance.Get(TextLabel.text);
			TextLabel.Commit();
		}
	}
	
	protected override void OnStateChange ()
	{
		base.OnStateChange ();
		
		if(State == STATE.FADED) {
			StartCoroutine(removeItemWhenFaded());
		}
	}
	
	IEnumerator removeItemWhenFaded()
	{
		yield return new WaitForSeconds(FadeTime);
		Kill();
	}
}
