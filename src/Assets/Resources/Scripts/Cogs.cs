/*
 * Awards cogs once when its Collectable reports being collected. It plays a sound, spawns a
 * notification above the player on the map, and pays the amount into GameState over half a second.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collectable))]
public class Cogs : MonoBehaviour
{
		private Collectable collectable;
		public int value = 1;
		/// <summary>
		/// Stops Update from starting a second award while Collected stays true.
		/// </summary>
		private bool awarded = false;

		public CogNotification notification;
		
		private void Start()
		{
				collectable = GetComponent<Collectable>(); 
		}
		
		private void Update()
		{		
				audio.mute = !Sound.instance.SoundEnabled;		
				if (collectable.Collected && !awarded) {
					awarded = true;
					audio.Play();
					StartCoroutine(AwardCogs(value, 0.5f));
				}
		}
		
		private IEnumerator AwardCogs(int amount, float d)
		{
				if (collectable.player != null && notification != null) {
						var n = Instantiate(notification) as CogNotification;
						n.value = value;
						n.transform.position = collectable.player.transform.position + new Vector3(0, n.GetComponent<IsoSprite>().hover, 0);
						n.transform.parent = collectable.player.map.transform;	
						n.Show();
				}
				var t = 0f;
				var v = 0f;
				int awarded = 0;
				while (t < d) {
						t = Mathf.Min(d, t + Time.deltaTime);
						v = amount * t / d; 
						// Whole cogs are paid only when more than one is owed, and the final flag
						// is true when the total is reached. The remainder is paid after the loop:
						// with amount 1, v never exceeds 1, so it all arrives there.
						if (v - awarded > 1) {
								var a = Mathf.FloorToInt(v - awarded);
								GameState.instance.AwardCogs(a, (a + awarded == amount));
								awarded += a;
						}
						yield return null;
				}
				if (awarded < amount) {
					GameState.instance.AwardCogs(amount - awarded, true);
				}
		}
}
