/*
 * Runs the break scene's finish flow. ShowGameOverUI slides the finish button in. Clicking it
 * slides the button out and plays effects, and three seconds later hides alex and shows the second
 * dialog through the scene manager's instance.
 */
using UnityEngine;
using PygmyMonkey.ColorPalette;
using UnityEngine.UI;
using DG.Tweening;

public class BreakUIController : MonoBehaviour
{
	public Button buttonFinish;
	public ParticleSystem completeParticle;

    void Start() { }

	public void ShowGameOverUI()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1);
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60.0f, 0.5f).SetEase(Ease.OutCubic);
    }

	public void OnClickFinish() {
		AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1);
        buttonFinish.transform.DOLocalMoveX(60f, 0.5f).SetEase(Ease.InBack);
        // Disabling the Button stops further clicks while the exit tween runs, so the delayed
        // dialog is not scheduled again.
        buttonFinish.enabled = false;
        if (completeParticle) {
            completeParticle.Play();
        }

		AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1);
        Invoke("ShowDialog", 3.0f);
	}

    void ShowDialog()
    {
        BreakSceneManager.instance.gameViewController.alex.gameObject.SetActive(false);
        BreakSceneManager.instance.dialogController.ShowDialog2();
    }
}
