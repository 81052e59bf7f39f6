/*
 * Waits for a tap that is off the UI and hits this object's collider first, then calls PutToWater,
 * disables the collider and removes itself so it fires only once.
 */
using UnityEngine;

public class KitchenDishDirtyController : MonoBehaviour {

	bool m_isDown;
	Collider2D m_col;

	void Start() {
		m_col = GetComponent<Collider2D>();
		m_col.enabled = true;
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			if (!InputUtil.CheckMouseOnUI()) {
				Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (cols != null && cols.Length > 0 && cols[0] == m_col) {
					KitchenManager.instance.cleanDishController.PutToWater();
					m_col.enabled = false;
					Destroy(this);
				}
			}
		}
	}
}
