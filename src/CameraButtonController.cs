/*
 * The camera button plays a click sound and opens a PhotoPopUp prefab from Resources under the
 * Canvas-tagged object, placed at its local origin at unit scale.
 */
using UnityEngine;

public class CameraButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera", 1);

        Transform pop = Instantiate<Transform>(Resources.Load<Transform>("PhotoPopUp"));

        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pop.transform.localPosition = Vector3.zero;
        pop.transform.localScale = Vector3.one;
    }
}
