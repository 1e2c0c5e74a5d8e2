using UnityEngine;

/// <summary>
/// The shuriken aiming reticle: a loading look while the throw charges, a ready look (with a
/// sound, once per aim) when it can be thrown.
/// </summary>
public class ReticuleManager : MonoBehaviour
{
	[SerializeField]
	GameObject loadingReticule;
	[SerializeField]
	GameObject readyReticule;

	/// <summary>
	/// True once the ready sound was played for this aim (the player clears it on release).
	/// </summary>
	public bool soundPlayed;

	/// <summary>
	/// Shows the charging reticle.
	/// </summary>
	public void LoadState()
	{
		SetLook(false);
	}

	/// <summary>
	/// Shows the ready reticle, playing the ready sound the first time.
	/// </summary>
	public void ReadyState()
	{
		SetLook(true);
		if (!soundPlayed)
		{
			AudioManager.PostEvent("Play_sfx_blade_ready", gameObject);
			soundPlayed = true;
		}
	}

	void SetLook(bool ready)
	{
		if (loadingReticule != null)
		{
			loadingReticule.SetActive(!ready);
		}
		if (readyReticule != null)
		{
			readyReticule.SetActive(ready);
		}
	}
}
