/*
 * Floats a "$N" coin label 300 units upward and fades its colour toward red, then destroys itself.
 * timer grows at half of deltaTime and also weights both lerps, so the effect lasts about one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
public class CoinAdd : MonoBehaviour {

    Text lbl_Coin;

    float timer = 0;
    Vector3 targetPos = Vector3.zero;
    private void Awake()
    {
        lbl_Coin = Gutil.FindChirdInParent("lbl_Coin", transform).GetComponent<Text>();
        targetPos = transform.localPosition + new Vector3(0, 300, 0);
    }

    public void Init(int coinNum)
    {
        lbl_Coin.text = "$" + coinNum;
    }

	// Update is called once per frame
	void Update () {
        if (timer < 0.5f)
        {
            timer += Time.deltaTime / 2;
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, timer);
            lbl_Coin.color = Color.Lerp(lbl_Coin.color, Color.red, timer);
        }
        else
        {
            Destroy(gameObject);
        }
		
	}
}
