/*
 * A play button that pulses until tapped. A tap locks the button, stops the pulse and plays
 * feedback, and after 1.2 seconds it spawns the loading prefab aimed at the story page.
 */
using DG.Tweening;
using PygmyMonkey;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomePagePlayButtonController : MonoBehaviour, IPointerClickHandler
{
	private Tween m_yoyoTween;
	public ParticleSystem playParticle;

	public void Tween()
	{
		// Grows to 1.1 times over one second and back, endlessly; the tween is kept so a click can
		// kill it.
		m_yoyoTween = transform.DOScale(Vector3.one * 1.1f, 1.0f).SetLoops(-1, LoopType.Yoyo);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		enabled = false;
		GetComponent<Button>().interactable = false;
		AudioManager.Instance.PlaySoundEffect("UI/tap_pointout", 1);
		Destroy(GetComponent<UITouchScale>());
		if (m_yoyoTween != null)
		{
			m_yoyoTween.Kill();
			m_yoyoTween = null;
		}
		transform.DOScale(Vector3.one, 0.2f);
		if (playParticle)
		{
			playParticle.Play();
		}
		Invoke("NextScene", 1.2f);
	}

	void NextScene()
	{
		Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "StoryPage";
	}
}
