/*
 * Floating text that shows a signed cog amount, such as +3 for 3 or -2 for -2, with zero shown as
 * 0. After half a second it fades out over one second, then destroys itself. value must be set
 * before Show is called.
 */
using UnityEngine;
using System.Collections;

public class CogNotification : MonoBehaviour
{
		private TextMesh text;
		public int value;
	
		private void Start()
		{
					
		}
		
		private void Update()
		{
				
		}
		
		public void Show()
		{
				text = GetComponentInChildren<TextMesh>();
				text.text = (value > 0 ? "+" : string.Empty) + value;
				StartCoroutine(Disappear(1));
		}
		
		private IEnumerator Disappear(float d)
		{
				var sprite = GetComponent<IsoSprite>();
				var t = 0f;				
				yield return new WaitForSeconds(0.5f);
				while (t < d) {
						t += Time.deltaTime;
						sprite.alpha = 1 - (t / d * t / d);
						text.color = new Color(1, 1, 1, sprite.alpha);
						yield return null;
				}
				Destroy(this.gameObject, 1);
		}
}
