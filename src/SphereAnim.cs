/*
 * Makes each child sprite pulse its alpha forever, toward a random 0.2–1 target over a random 1–2
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class SphereAnim : MonoBehaviour {

	void Start () {
		for (int i = 0; i < transform.childCount; i++)
		{
			SpriteRenderer sprite = transform.GetChild(i).GetComponent<SpriteRenderer>();
			sprite.DOFade(Random.Range(0.2f, 1f), Random.Range(1f, 2f)).SetLoops(-1, LoopType.Yoyo);
		}
	}
}
