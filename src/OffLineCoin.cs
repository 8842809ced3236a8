/*
 * Animates one coin from the offline reward burst. On wake it picks a random denomination sprite,
 * a random hold time of 0.1 to 1 second and a random position. After the hold it fades the image
 * and destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OffLineCoin : MonoBehaviour {
	private Image spr_Coin;
	private Dictionary<int, string> dicCoinSpr = new Dictionary<int, string>{
		{1, Const.Coin_1},
		{2, Const.Coin_2},
		{5, Const.Coin_5},
		{10, Const.Coin_10},
		{20, Const.Diamond_20},
		{50, Const.Diamond_50},
		{100, Const.Diamond_100}
	};

	public int[] colorIndex = { 1 ,2, 5, 10, 20, 50, 100 };

	float Timer= 0;
	float colorTimer= 0;
	float ContinueTime;

	 void Awake()
    {
		spr_Coin = Gutil.FindChirdInParent("spr_Coin", transform).GetComponent<Image>();
		// Integer Random.Range excludes the max, so index is 0 to 6. Every colorIndex value must
		// be a dicCoinSpr key, or the lookup throws.
		int index = Random.Range(0,colorIndex.Length);
		spr_Coin.sprite = Gutil.GetUISpriteByPath($"Sprite/Coin/{dicCoinSpr[colorIndex[index]]}");

		ContinueTime = Random.Range(0.1f, 1f);
		//初始化时设置位置
		transform.localPosition = new Vector3 (Random.Range (-540, 540), Random.Range (-960, 960));
    }

    // Update is called once per frame
    void Update()
    {
		if (Timer < ContinueTime) {
			Timer += Time.deltaTime;
		} else {
			if (colorTimer < 1) {
				colorTimer += Time.deltaTime;
				// Alpha is lerped from its current value by the growing colorTimer, so the fade
				// speeds up and reaches 0 once colorTimer hits 1.
				spr_Coin.color = new Color (spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, Mathf.Lerp (spr_Coin.color.a, 0, colorTimer));
			} else {
				Destroy (gameObject);
			}
		}
    }
}
