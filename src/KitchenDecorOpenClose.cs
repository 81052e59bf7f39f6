/*
 * Toggles an object between open and closed on a quick click. A press counts only when the pointer
 * is off the UI and this object's collider is the first one found under it. A release within 0.5
 * seconds that is still first over that collider plays the open or close animation and starts or
 * stops the particles.
 */
using UnityEngine;

public class KitchenDecorOpenClose : MonoBehaviour {

	public string openAnimName;
	public string closeAnimName;

	public ParticleSystem[] particles;

	bool m_isDown;
	Collider2D m_col;
	Animator m_animator;

	/// <summary>
	/// Starts closed, so the first click plays openAnimName and starts the particles.
	/// </summary>
	bool m_isClose = true;

	float m_touchDownTime;

	void Start() {
		m_col = GetComponent<Collider2D>();
		m_animator = GetComponent<Animator>();
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			if (!InputUtil.CheckMouseOnUI()) {
				Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (cols != null && cols.Length > 0 && cols[0] == m_col) {
					m_isDown = true;
					m_touchDownTime = Time.realtimeSinceStartup;
				}
			}
		}

		// realtimeSinceStartup measures the 0.5 second window independently of Time.timeScale.
		if (m_isDown && Input.GetMouseButtonUp(0) && (Time.realtimeSinceStartup - m_touchDownTime < 0.5f)) {
			Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			if (cols != null && cols.Length > 0 && cols[0] == m_col) {
				AudioManager.Instance.PlaySoundEffect("UI/button_common");
				if (m_isClose) {
					
					if (m_animator) {
						m_animator.Play(openAnimName);
					}
					if (particles != null) {
						foreach (ParticleSystem particle in particles) {
							particle.Play();
						}
					}
				}
				else {
					if (m_animator) {
						m_animator.Play(closeAnimName);
					}
					if (particles != null) {
						foreach (ParticleSystem particle in particles) {
							particle.Stop();
						}
					}
				}
				m_isClose = !m_isClose;
			}
		}
	}
}
