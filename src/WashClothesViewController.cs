/*
 * Runs the sorting and unloading steps of the wash. Each cloth dropped on the white or colour
 * basin loses its drag parts, flies 1.5 units above the basin, is parented and shrunk into it,
 * then bumps one shared count. When the count reaches 16, the basin colliders are resized and the
 * washing machine's door is enabled. WashingMachineController later calls
 * SetDividedClothDragEnable so a whole basin can be dragged into the machine, and
 * EnableDragToBigBasin to accept the washed load. After a load lands in the big basin, either the
 * machine is readied for the second load or, after two loads, Complete hands over to drying.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class WashClothesViewController : MonoBehaviour
{
	public Collider2D whiteBasin;
	public Collider2D colorBasin;
	public Collider2D bigBasin;
	public WashingMachineController washingMachine;
	public GameObject divideTip;
	public GameObject moveToMachineTip;
	public GameObject moveToBigBasinTip;
	public ParticleSystem completeParticle;
	public ParticleSystem separateComParticle;

	/// <summary>
	/// Counts clothes in both basins together and goes up only when a cloth's last move finishes.
	/// It also sets depth: a cloth placed while the count is 4 gets local z -0.004, in front of the
	/// four placed before it.
	/// </summary>
	private int m_clothesCount;

	void Start()
	{

	}

	public void StartGame()
	{
		divideTip.SetActive(true);
	}

	public void AddClothesToWhiteBasin(GameObject clothes)
	{

		AudioManager.Instance.PlaySoundEffect ("Tools/comm_place");

		var triggerTool = clothes.GetComponent<SpriteCollisionTriggerTool>();
		clothes.GetComponent<SpriteRenderer>().sprite = triggerTool.defaultSprite;
		// Removing the trigger tool, drag and collider means a placed cloth can't be picked up or
		// trigger a drop again.
		Object.Destroy(triggerTool);
		Object.Destroy(clothes.GetComponent<SpriteDrag>());
		Object.Destroy(clothes.GetComponent<Collider2D>());

		var targetPos = whiteBasin.transform.position;
		targetPos.y += 1.5f;
		// Keeping the cloth's own z means the first hop changes only x and y, not its draw depth.
		targetPos.z = clothes.transform.position.z;
		clothes.transform.DOMove(targetPos,0.3f).OnComplete(()=>{
			clothes.transform.parent = whiteBasin.transform;
			clothes.transform.DOScale(0.7f,0.5f);
			Vector3 pos = clothes.transform.localPosition;
			pos.z = -m_clothesCount*0.001f;
			clothes.transform.localPosition = pos;

			// Random spread inside the basin is ±0.2 in x here; the colour basin uses ±0.1.
			clothes.transform.DOMove(whiteBasin.transform.position+new Vector3(Random.Range(-0.2f,0.2f),Random.Range(0f,0.2f),0),0.5f)
				.OnComplete(()=>{
					m_clothesCount++;
					if(m_clothesCount==16)
					{
						//判断是否完成投放
						OnDividClothesComplete();
					}
				});
		});

	}

	public void AddClothesToColorBasin(GameObject clothes)
	{
		AudioManager.Instance.PlaySoundEffect ("Tools/comm_place");

		var triggerTool = clothes.GetComponent<SpriteCollisionTriggerTool>();
		clothes.GetComponent<SpriteRenderer>().sprite = triggerTool.defaultSprite;

		Object.Destroy(triggerTool);
		Object.Destroy(clothes.GetComponent<SpriteDrag>());
		Object.Destroy(clothes.GetComponent<Collider2D>());

		var targetPos = colorBasin.transform.position;
		targetPos.y += 1.5f;
		targetPos.z = clothes.transform.position.z;
		clothes.transform.DOMove(targetPos,0.3f)
			.OnComplete(()=>{
				clothes.transform.parent = colorBasin.transform;
				clothes.transform.DOScale(0.7f,0.5f);

				Vector3 pos = clothes.transform.localPosition;
				pos.z = -m_clothesCount*0.001f;
				clothes.transform.localPosition = pos;

				clothes.transform.DOMove(colorBasin.transform.position+new Vector3(Random.Range(-0.1f,0.1f),Random.Range(0f,0.2f),0),0.5f)
					.OnComplete(()=>{
						m_clothesCount++;

						if(m_clothesCount==16)
						{
							//判断是否完成投放
							OnDividClothesComplete();
						}
					});
			});
	}

	void OnDividClothesComplete()
	{
		GamePageManager.gamePageInstance.PlayToolRandomSound();
		separateComParticle.Play();

		// Both basins become draggable items in the next step, so their colliders are recentred
		// and given radius 0.55 before the door is opened.
		whiteBasin.offset = Vector2.zero;
		whiteBasin.GetComponent<CircleCollider2D>().radius = 0.55f;
		colorBasin.offset = Vector2.zero;
		colorBasin.GetComponent<CircleCollider2D>().radius = 0.55f;

		washingMachine.StartDoor();
	}

	public void SetDividedClothDragEnable()
	{

		moveToMachineTip.SetActive(true);

		if(whiteBasin)
		{
			whiteBasin.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
			whiteBasin.GetComponent<SpriteDrag>().enabled = true;
			// Moving the basins to "DragLayer", together with enabling their drag and trigger
			// components, is what lets them be dragged toward the machine.
			whiteBasin.gameObject.layer = LayerMask.NameToLayer("DragLayer");
		}

		if(colorBasin)
		{
			colorBasin.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
			colorBasin.GetComponent<SpriteDrag>().enabled = true;
			colorBasin.gameObject.layer = LayerMask.NameToLayer("DragLayer");
		}
	}

	public void EnableDragToBigBasin()
	{
		// The big basin collider is enabled only here, after a load has been washed and the door
		// reopened.
		bigBasin.enabled = true;

		moveToBigBasinTip.SetActive(true);
	}

	public void AddToBigBasin(Transform cloth)
	{

		AudioManager.Instance.PlaySoundEffect ("Tools/comm_place");

		Object.Destroy(cloth.GetComponent<SpriteCollisionTriggerTool>());
		Object.Destroy(cloth.GetComponent<SpriteDrag>());
		Object.Destroy(cloth.GetComponent<Collider2D>());

		cloth.parent = bigBasin.transform;
		cloth.DOLocalMove(new Vector3(0,Random.Range(0f,0.3f),0),0.3f)
			.OnComplete(()=>{

				// addClothesCount is the number of loads put in the machine. At 1 the other basin
				// still has to go in, so the machine is readied for it. At 2 both loads have been
				// washed and the level finishes.
				if(washingMachine.addClothesCount<2)
				{
					washingMachine.EnableDragToMachine();
				}
				else
				{
					StartCoroutine(Complete());
				}

				// Re-enables whichever basin the machine disabled while a load was inside; the
				// check skips a basin that no longer exists.
				if(whiteBasin)
					whiteBasin.enabled = true;

				if(colorBasin)
					colorBasin.enabled = true;
			});
	}

	IEnumerator Complete()
	{
		if(completeParticle)
			completeParticle.Play();

		GamePageManager.gamePageInstance.PlayToolRandomSound();
		// A 2-second pause lets the particle and sound play before drying starts.
		yield return new WaitForSeconds(2);
		LaundryManager.instance.StartDryTheWashing();
	}

}
