/*
 * Fills one scroll-list row when it is enabled. The GameObject's name is parsed as a 1-based index
 * into fName and fPic, and the name text goes into indexText. A non-empty picture URL is
 * downloaded into an 80 by 80 texture that becomes pic's sprite. A failed download keeps the old
 * sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ScrollItem : MonoBehaviour {

	public Text indexText;
	public DynamicScrollView dynamicScrollView;
	public Image pic;

	[HideInInspector] public List<string> fId = new List<string>();
	[HideInInspector] public List<string> fId_ex = new List<string>();
	[HideInInspector] public List<string> fName = new List<string>();
	[HideInInspector] public List<string> fPic = new List<string>();
	Sprite loadedSprite;

	private void OnEnable() {

		// A row named 3 reads entry 2. A non-numeric name makes int.Parse throw.
		int idx = int.Parse(transform.name);
		indexText.text = fName[idx - 1];
		if (!string.IsNullOrEmpty(fPic[idx - 1])) {
            StartCoroutine(LoadFriendsImg(fPic[idx - 1]));
        }
    }

	IEnumerator LoadFriendsImg(string url)
	{
		var tex = new Texture2D(80, 80);		
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && www.isDone)
		{
			www.LoadImageIntoTexture(tex);
			Sprite newSprite = Sprite.Create(tex, new Rect(0, 0, 80, 80), Vector2.zero);
			if (loadedSprite != null)
			{
				Destroy(loadedSprite.texture);
				Destroy(loadedSprite);
			}
			loadedSprite = newSprite;
			pic.GetComponent<Image>().sprite = newSprite;
		}
		else
		{
			Destroy(tex);
		}
		www.Dispose();
	}
}
