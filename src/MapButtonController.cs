/*
 * Button handler that notifies the canvas, plays a click sound and opens a confirmation alert;
 * only a true answer leaves for the map scene.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapButtonController : MonoBehaviour
{
	void Start()
	{
	
	}

	public void OnClickButton()
	{
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);

        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        BackMapAlertPopController alert = BackMapAlertPopController.CreateAlert();
        // The callback runs when the alert answers; a false value does nothing and the current
        // scene stays.
        alert.Show((value)=>{
            if (value)
            {
                this.enabled = false;
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "MapPage";
            }
        });
	}
}
