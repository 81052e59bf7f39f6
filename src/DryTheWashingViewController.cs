/*
 * Runs the clothes-hanging stage. Init fills the tree and line renderers from the shared sprite
 * cache. StartGame jumps the basin into place and turns on its child colliders only once the jump
 * ends, so clothes cannot be picked up mid-jump. Each DragClothToLine call reveals the matching
 * cloth on the line, removes the dragged one and counts it. The sixteenth placement starts the
 * finish sequence, which ends in LaundryManager.GameOver.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UEngine;

public class DryTheWashingViewController : MonoBehaviour {
    public SpriteRenderer leftTree;
    public SpriteRenderer rightTree;
    public SpriteRenderer frontLine;
    public SpriteRenderer behindLine;

    public Transform bigBasin;

    public ParticleSystem completeParticle;

    /// <summary>
    /// Placed-cloth counter; nothing shown resets it, so calling Init or StartGame again does not
    /// restart the count.
    /// </summary>
    int m_clothCount = 0;
    void Start()
    {

    }

    public void Init()
    {
        leftTree.sprite = BasePageManager.cacheSprite["Housework2/LeftTree.png"];
        rightTree.sprite = BasePageManager.cacheSprite["Housework2/RightTree.png"];
        frontLine.sprite = BasePageManager.cacheSprite["Housework2/Line.png"];
        behindLine.sprite = BasePageManager.cacheSprite["Housework2/Line.png"];
    }

    public void StartGame()
    {
         AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        bigBasin.DOLocalJump(new Vector3(0,-2.72f,-55f),1.5f,1,0.75f,false).OnComplete(()=>{
            Collider2D[] cols = bigBasin.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D col in cols)
            {
                col.enabled = true;
            }
        });

    }

    public void DragClothToLine(Transform cloth)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");

        SpriteCollisionTriggerTool triggerTool = cloth.GetComponent<SpriteCollisionTriggerTool>();
        // Fades in every sprite under the first collider held by the cloth's trigger tool, which
        // is the line spot that becomes visible.
        SpriteRenderer[] renders = triggerTool.cols[0].GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer render in renders)
        {
        render.DOFade(1,0.2f);
        }
        Destroy(cloth.gameObject);

        m_clothCount++;
        // Equality means completion fires exactly once, on the sixteenth cloth.
        if(m_clothCount == 16)
        {
            StartCoroutine(Complete());
        }
    }

    IEnumerator Complete()
    {

        if(completeParticle)
        {
            completeParticle.Play();
        }
        GamePageManager.gamePageInstance.PlayToolRandomSound();

        // The two-second pause lets the particle and sound play before the game-over UI appears.
        yield return  new WaitForSeconds(2);
        LaundryManager.instance.GameOver();

    }
}
