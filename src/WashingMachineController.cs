/*
 * Runs the washing machine as a click-driven sequence over three colliders, the door ("gaizi"),
 * "box" and "Trigger". Each is enabled only at its step, together with its tip. For one load:
 * opening the door allows a basin to be dragged in, and AddWihteClothes or AddColorClothes
 * swallows it, closes the door and enables the box. Clicking the box brings out the two pouring
 * tools, and the one matching the load pours and then enables the trigger. The trigger spins the
 * drum, reveals the washed clothes and re-enables the door. A second door click calls OpenedGaizi
 * so the washed load can go to the big basin. m_addClothesCount and m_colorfulOrWhite carry state
 * across all these steps and the two loads.
 */
using UnityEngine;
using DG.Tweening;

public class WashingMachineController : MonoBehaviour
{
	public Sprite trigger_on;
	public Sprite trigger_off;

	public Collider2D trigger;
	public Collider2D box;
	public Collider2D door;

	public GameObject doorTip;
	public GameObject boxTip;
	public GameObject triggerTip;
	public Transform clotherContainer;
	public Transform xiyiyeColorTool;
	public Transform xiyiyeWhiteTool;
	/// <summary>
	/// Counts loads put into the machine. WashClothesViewController reads it through
	/// addClothesCount to decide whether a second load is still due.
	/// </summary>
	private int m_addClothesCount;
	/// <summary>
	/// True means the current load is the colour one. It picks which tool is accepted, which
	/// particle plays and which washed-clothes child is revealed.
	/// </summary>
	private bool m_colorfulOrWhite = true;
	public ParticleSystem whiteParticle;
	public ParticleSystem colorParticle;

	public int addClothesCount { get { return m_addClothesCount; } }

	void Start()
	{
		// All three colliders start off, so clicks do nothing until StartDoor, StartBox or
		// StartTrigger opens each step.
		trigger.enabled = false;
		box.enabled = false;
		door.enabled = false;
	}

	public void StartDoor()
	{
		door.enabled = true;
		doorTip.SetActive(true);
	}

	public void StartBox()
	{
		box.enabled = true;
		boxTip.SetActive(true);
	}

	public void StartTrigger()
	{
		trigger.enabled = true;
		triggerTip.SetActive(true);
	}

	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		// Dispatch is by the clicked object's name, so these cases match only objects named
		// exactly "Trigger", "box" and "gaizi".
		switch(evt.pointerOnObject.name)
		{
		case "Trigger":
			AudioManager.Instance.PlaySoundEffect ("InGame/washing_machine_on");
			triggerTip.SetActive(false);
			// Disabling the trigger while the drum turns stops a second spin from being started.
			trigger.enabled = false;

			trigger.GetComponent<SpriteRenderer>().sprite = trigger_on;

			AudioManager.Instance.PlayMusic("InGame/washing_machine_working",1,true,true);
			// 360*20 = 7200 degrees is 20 full turns in 10 s. FastBeyond360 makes DOTween rotate
			// through the whole value instead of taking the shortest path to an equal angle.
			clotherContainer.DOLocalRotate(new Vector3(0,0,360*20),10,RotateMode.FastBeyond360).SetEase(Ease.InOutCubic).OnComplete(()=>{

				AudioManager.Instance.PlaySoundEffect ("InGame/washing_machine_off");
				AudioManager.Instance.StopMusicByPath("InGame/washing_machine_working");

				trigger.GetComponent<SpriteRenderer>().sprite = trigger_off;

				doorTip.SetActive(true);
				door.enabled = true;

				// The single lumped "colorfulAll"/"whiteAll" object is swapped for the separate
				// "Colorfuls"/"Whites" object that is later dragged out.
				if(m_colorfulOrWhite)
				{
					clotherContainer.FindChild("Colorfuls").gameObject.SetActive(true);
					Object.Destroy(clotherContainer.Find("colorfulAll").gameObject);
				}
				else
				{
					clotherContainer.FindChild("Whites").gameObject.SetActive(true);
					Object.Destroy(clotherContainer.Find("whiteAll").gameObject);
				}
			});
			
			break;

		case "box":
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			boxTip.SetActive(false);
			box.enabled = false;

			box.transform.DOScale(Vector3.one,0.3f);

			box.transform.DOLocalMove(new Vector3(2.5f,0.4f,0),0.3f)
				.OnComplete(()=>{
					ShowXiyiye();
				});
			break;

		case "gaizi":

			AudioManager.Instance.PlaySoundEffect ("UI/button_common");

			doorTip.SetActive(false);
			door.enabled = false;
			door.GetComponent<Animator>().Play("OpenWashMachine");

			// A count above 0 means a washed load is inside, so opening leads to unloading. At 0
			// the machine is empty and loading is enabled. Both wait 0.5 s for the open animation.
			if(m_addClothesCount>0)
				Invoke("OpenedGaizi",0.5f);
			else
				Invoke("EnableDragToMachine",0.5f);

			break;
		}
	}

	/// <summary>
	/// Enables the washed load's collider so it can be dragged out to the big basin.
	/// </summary>
	void OpenedGaizi()
	{
		LaundryManager.instance.washViewController.EnableDragToBigBasin();

		if(m_colorfulOrWhite)
			clotherContainer.Find("Colorfuls").GetComponent<Collider2D>().enabled = true;
		else
			clotherContainer.Find("Whites").GetComponent<Collider2D>().enabled = true;
	}

	public void EnableDragToMachine()
	{
		// The drum container's collider is the drop target for a whole basin.
		clotherContainer.GetComponent<Collider2D>().enabled = true;
		LaundryManager.instance.washViewController.SetDividedClothDragEnable();
	}

	public void AddWihteClothes(GameObject cloth)
	{
		AudioManager.Instance.PlaySoundEffect ("Tools/comm_place");

		// While the white load is in, the colour basin is disabled. AddToBigBasin turns it back
		// on.
		if(LaundryManager.instance.washViewController.colorBasin)
			LaundryManager.instance.washViewController.colorBasin.enabled = false;

		// Dropping the renderer hides the basin as it slides in. Once there it is destroyed and
		// replaced by "whiteAll", popped from scale 0 back to its own scale.
		Object.Destroy(cloth.GetComponent<SpriteRenderer>());
		Object.Destroy(cloth.GetComponent<SpriteDrag>());
		Object.Destroy(cloth.GetComponent<Collider2D>());

		cloth.transform.parent = clotherContainer;
		cloth.transform.DOLocalMove(Vector3.zero,0.3f).OnComplete(()=>{
			Object.Destroy(cloth.gameObject);

			Transform white = clotherContainer.Find("whiteAll");
			white.gameObject.SetActive(true);
			Vector3 scale = white.localScale;
			white.localScale = Vector3.zero;

			white.DOScale(scale,0.3f).SetEase(Ease.OutBack);
		});

		m_addClothesCount++;

		// Removing the white gesture hint leaves only the colour hint for the next time the tip is
		// shown.
		Object.Destroy(LaundryManager.instance.washViewController.moveToMachineTip.transform.FindChild("GestureSpriteWhite").gameObject);
		LaundryManager.instance.washViewController.moveToMachineTip.SetActive(false);

		clotherContainer.GetComponent<Collider2D>().enabled = false;
		door.GetComponent<Animator>().Play("CloseWashMachine");

		// The box is enabled 0.5 s after the close animation starts.
		Invoke("StartBox",0.5f);

		m_colorfulOrWhite = false;
	}

	public void AddColorClothes(GameObject cloth)
	{
		AudioManager.Instance.PlaySoundEffect ("Tools/comm_place");

		if(LaundryManager.instance.washViewController.whiteBasin)
			LaundryManager.instance.washViewController.whiteBasin.enabled = false;

		Object.Destroy(cloth.GetComponent<SpriteRenderer>());
		Object.Destroy(cloth.GetComponent<SpriteDrag>());
		Object.Destroy(cloth.GetComponent<Collider2D>());

		cloth.transform.parent = clotherContainer;
		cloth.transform.DOLocalMove(Vector3.zero,0.3f).OnComplete(()=>{
			Object.Destroy(cloth.gameObject);

			Transform color = clotherContainer.Find("colorfulAll");
			color.gameObject.SetActive(true);
			Vector3 scale = color.localScale;
			color.localScale = Vector3.zero;
			color.DOScale(scale,0.3f).SetEase(Ease.OutBack);
		});

		m_addClothesCount++;

		Object.Destroy(LaundryManager.instance.washViewController.moveToMachineTip.transform.FindChild("GestureSpriteColor").gameObject);
		LaundryManager.instance.washViewController.moveToMachineTip.SetActive(false);

		clotherContainer.GetComponent<Collider2D>().enabled = false;

		door.GetComponent<Animator>().Play("CloseWashMachine");

		Invoke("StartBox",0.5f);

		m_colorfulOrWhite = true;
	}

	void ShowXiyiye()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open");

		xiyiyeColorTool.GetComponent<Collider2D>().enabled = false;
		xiyiyeWhiteTool.GetComponent<Collider2D>().enabled = false;
		xiyiyeColorTool.gameObject.SetActive(true);
		xiyiyeWhiteTool.gameObject.SetActive(true);
		xiyiyeColorTool.DOLocalMove(new Vector3(-0.85f,2,xiyiyeColorTool.localPosition.z),0.6f).SetEase(Ease.OutBack).OnComplete(()=>{
			// Each tool pulses without end, shrinking by 0.1 and back every 0.5 s. OnAddXiyiye
			// stops the pulse.
			xiyiyeColorTool.transform.DOScale(xiyiyeColorTool.transform.localScale.x-0.1f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
			xiyiyeColorTool.GetComponent<Collider2D>().enabled = true;
			xiyiyeColorTool.GetComponent<SpriteDrag>().enabled = true;

		});

		xiyiyeWhiteTool.DOLocalMove(new Vector3(-1.8f,1,xiyiyeWhiteTool.localPosition.z),0.6f).SetEase(Ease.OutBack).OnComplete(()=>{
			xiyiyeWhiteTool.transform.DOScale(xiyiyeWhiteTool.transform.localScale.x-0.1f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
			xiyiyeWhiteTool.GetComponent<Collider2D>().enabled = true;
			xiyiyeWhiteTool.GetComponent<SpriteDrag>().enabled = true;
		});
	}

	public void OnAddXiyiye(Transform xiyiye)
	{

		// Rejects the wrong tool: with a colour load (true), dropping xiyiyeWhiteTool returns here
		// and changes nothing.
		if(m_colorfulOrWhite&&xiyiye!=xiyiyeColorTool||!m_colorfulOrWhite&&xiyiye!=xiyiyeWhiteTool)
			return;

		var triggerTool = xiyiye.GetComponent<SpriteCollisionTriggerTool>();
		triggerTool.draggingTips.gameObject.SetActive(false);

		// DOKill(false) stops the pulse without completing it, so the scale stays where it was
		// until ResetScale in RemoveXiyiye.
		xiyiyeColorTool.transform.DOKill(false);
		xiyiyeWhiteTool.transform.DOKill(false);

		xiyiyeColorTool.GetComponent<Collider2D>().enabled = false;
		xiyiyeWhiteTool.GetComponent<Collider2D>().enabled = false;
		xiyiyeColorTool.GetComponent<SpriteDrag>().enabled = false;
		xiyiyeWhiteTool.GetComponent<SpriteDrag>().enabled = false;


		// The tool moves to the box's "Pos" child, tilts 70 degrees and then pours.
		xiyiye.DOMove(box.transform.FindChild("Pos").position,0.5f)
			.OnComplete(()=>{
				xiyiye.DOLocalRotate(new Vector3(0,0,70),0.2f)
					.OnComplete(()=>{

						AudioManager.Instance.PlaySoundEffect("Tools/pourwater");

						if(m_colorfulOrWhite)
						{
							colorParticle.Play();
						}
						else
						{
							whiteParticle.Play();
						}

						// The tool rotates back after 2 s. Its particle is stopped at 1.85 s, just
						// before the tool turns upright.
						RemoveXiyiye(xiyiye,2);
						Invoke("StopXiyiYeParticle",1.85f);
					});
			});

	}

	void StopXiyiYeParticle()
	{

		// No load is added between pouring and this call, so the flag still picks the particle
		// that was started.
		if(m_colorfulOrWhite)
		{
			colorParticle.Stop();
		}
		else
		{
			whiteParticle.Stop();
		}
	}

	void RemoveXiyiye(Transform xiyiye,float delay=0 )
	{
		xiyiye.DOLocalRotate(Vector3.zero,0.3f).SetDelay(delay).OnComplete(()=>{

			xiyiye.GetComponent<SpriteRenderer>().sprite = xiyiye.GetComponent<SpriteCollisionTriggerTool>().defaultSprite;
			var spriteDrag = xiyiye.GetComponent<SpriteDrag>();
			spriteDrag.ResetRotation();
			spriteDrag.ResetScale();
			GamePageManager.gamePageInstance.PlayToolRandomSound();

			// Both tools slide off, are hidden and are reset to local (1, -1, 0), ready for the
			// next load's ShowXiyiye.
			xiyiyeColorTool.DOLocalMoveX(1.5f,0.75f).SetEase(Ease.InBack).OnComplete(()=>{
				xiyiyeColorTool.gameObject.SetActive(false);
				xiyiyeColorTool.transform.localPosition = new Vector3(1,-1,0);
			});

			xiyiyeWhiteTool.DOLocalMoveX(1.5f,0.75f).SetEase(Ease.InBack).OnComplete(()=>{
				xiyiyeWhiteTool.gameObject.SetActive(false);
				xiyiyeWhiteTool.transform.localPosition = new Vector3(1,-1,0);
			});


			// The box returns to its resting spot at scale 0.7, and the trigger is enabled 0.5 s
			// later.
			box.transform.DOLocalMove(new Vector3(2.432f,0.458f,1),0.4f);
			box.transform.DOScale(0.7f,0.4f);

			Invoke("StartTrigger",0.5f);
		});
	}

}
