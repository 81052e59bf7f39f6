/*
 * Runs the watering game. Init assigns cached sprites to two trees and to nine flowers in three
 * colour groups of three, and StartGame slides the watering tool in. Each OnWaterFlower call
 * waters the flower under the tool. Once nine completions are counted, effects play, the progress
 * bar hides, the tool is removed and the scene manager shows the finish button.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class WaterThePlantsViewController : MonoBehaviour {
	public SpriteRenderer leftTree;
	public SpriteRenderer rightTree;
	public SpriteRenderer f1;
	public SpriteRenderer f2;
	public SpriteRenderer f3;
	public SpriteRenderer f4;
	public SpriteRenderer f5;
	public SpriteRenderer f6;
	public SpriteRenderer f7;
	public SpriteRenderer f8;
	public SpriteRenderer f9;

	public SpriteCollisionTriggerTool waterFlowerTool;

	public ParticleSystem completeParticle;
	public ParticleSystem flyUpParticlePrefab;

	private int m_flowerCount;

	void Start () {
		
	}

	public void Init () {
		leftTree.sprite = BasePageManager.cacheSprite["Housework2/LeftTree.png"];
		rightTree.sprite = BasePageManager.cacheSprite["Housework2/RightTree.png"];

		f1.sprite = BasePageManager.cacheSprite["Housework5/flower/hong1-3.png"];
		f5.sprite = BasePageManager.cacheSprite["Housework5/flower/hong1-3.png"];
		f8.sprite = BasePageManager.cacheSprite["Housework5/flower/hong1-3.png"];
		f1.name = "red";
		f5.name = "red";
		f8.name = "red";

		f2.sprite = BasePageManager.cacheSprite["Housework5/flower/huang1-3.png"];
		f4.sprite = BasePageManager.cacheSprite["Housework5/flower/huang1-3.png"];
		f9.sprite = BasePageManager.cacheSprite["Housework5/flower/huang1-3.png"];
		f2.name = "yellow";
		f4.name = "yellow";
		f9.name = "yellow";

		f3.sprite = BasePageManager.cacheSprite["Housework5/flower/lan1-3.png"];
		f6.sprite = BasePageManager.cacheSprite["Housework5/flower/lan1-3.png"];
		f7.sprite = BasePageManager.cacheSprite["Housework5/flower/lan1-3.png"];
		f3.name = "blue";
		f6.name = "blue";
		f7.name = "blue";
	}

	public void StartGame()
	{
		ShowWaterTool();
	}

    #region Water the flower
    void ShowWaterTool()
    {
		// The collider stays off during the 0.6 s slide-in and is turned on together with the
		// progress bar; after that the tool pulses 0.1 smaller and back without end.
		waterFlowerTool.GetComponent<Collider2D>().enabled = false;
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

		waterFlowerTool.transform.DOLocalMove(new Vector3(-1.43f, 1, -5), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
			GardenManager.instance.uiController.ShowProgressBarUI();
			waterFlowerTool.GetComponent<Collider2D>().enabled = true;
			waterFlowerTool.transform.DOScale(waterFlowerTool.transform.localScale.x-0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		});
    }

    public void OnWaterFlower()
    {
		if(waterFlowerTool.hoverCollider2D)
        {
			Flower flower = waterFlowerTool.hoverCollider2D.GetComponent<Flower>();
			if(flower) {
				// Each call adds 0.02, so a flower starting at zero needs about 50 calls to reach
				// 1.
				flower.value += 0.02f;
				if(flower.value >= 1){
					m_flowerCount ++;

					GamePageManager.gamePageInstance.PlayToolRandomSound();

					ParticleSystem particle = Instantiate(flyUpParticlePrefab);
					particle.transform.parent = flower.transform;
					particle.transform.localScale = Vector3.one;
					particle.transform.localPosition = new Vector3(0, 1, -0.1f);
					particle.Play();
					Destroy(particle.gameObject, 1.5f);
				}

				// Progress is the completion count divided by nine, so 3 gives 0.333; the ending
				// runs only when the count is exactly 9.
				GardenManager.instance.uiController.SetProgress(m_flowerCount/9f);
				if(m_flowerCount == 9) {
					AudioManager.Instance.PlaySoundEffect("UI/congratulations");
					GardenManager.instance.uiController.GetComponentInChildren<ParticleSystem>().Play();
					GardenManager.instance.uiController.HideProgressBarUI(2);
					StartCoroutine(RemoveWaterTool());
				}
			}
        }
    }

    IEnumerator RemoveWaterTool()
    {
		if(completeParticle){
			completeParticle.Play();
		}
		if(waterFlowerTool.dragingParticle){
			waterFlowerTool.dragingParticle.Stop();
		}
		if(!string.IsNullOrEmpty(waterFlowerTool.draggingSoundPath)){
			AudioManager.Instance.StopMusicByPath(waterFlowerTool.draggingSoundPath);
		}

        //Icon原始角度恢复与位置
		Destroy(waterFlowerTool.GetComponent<SpriteDrag>());
        // Removing the drag and collider components stops further watering before the tool turns
        // back to zero rotation, slides out to x = 2 and is destroyed.
        Destroy(waterFlowerTool.GetComponent<Collider2D>());

        waterFlowerTool.transform.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.2f).OnComplete(delegate () {
            waterFlowerTool.transform.DOLocalMoveX(2, 0.7f).OnComplete(()=>{
                Destroy(waterFlowerTool.gameObject);
            });
        });

        //等待浇水工具移出画面
        yield return new WaitForSeconds(2.5f);

        // The 2.5 s wait covers the tool's 0.2 s delay, 0.3 s turn and 0.7 s slide before the
        // finish button appears.
        GardenManager.instance.GameOver();
    }
    #endregion
}
