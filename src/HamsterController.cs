/*
 * Runs one hole of the whack-a-mole board. Each hole shows either a hamster (this object's own
 * sprite) or a bomb child, and each slides between a shown height and a spot 2 units below it. Run
 * starts a randomly timed repeating UpdateMouse that raises or lowers one of the two. CheckHit,
 * reached through the game controller, plays a hammer animation that scores a point or costs a
 * life. The static m_currentCount is shared by every instance and caps how many items stand up at
 * once across the board, and m_enable blocks both the timer and hits while a hit animation plays.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class HamsterController : MonoBehaviour 
{
    /// <summary>
    /// Upper bound on m_currentCount; no item is raised while three are already up.
    /// </summary>
    private const int maxCount = 3;
    private static int m_currentCount;

    public Sprite hamsterState1;
    public Sprite hamsterState2;
    public Sprite hamsterState3;
    public Transform bomb;
    
    public Collider2D col;
    
    private float m_showY;
    private float m_hideY;
    private float m_bombShowY;
    private float m_bombHideY;
    private SpriteRenderer m_sr;
    
    /// <summary>
    /// True picks the hamster and false the bomb; UpdateMouse rerolls it every tick, and CheckHit
    /// tests against whichever was chosen last.
    /// </summary>
    private bool m_HammerOrBomb;
    private bool m_enable = true;

    /// <summary>
    /// The placed local Y becomes the shown height for both the hamster and the bomb, and each is
    /// then snapped 2 units lower, so every hole starts hidden with its collider off.
    /// </summary>
    private void Start()
    {
        m_currentCount = 0;
        m_sr = GetComponent<SpriteRenderer>();
        m_showY = transform.localPosition.y;
        m_hideY = m_showY - 2.0f;
        transform.localPosition = new Vector3(transform.localPosition.x, m_hideY, transform.localPosition.z);
        m_bombShowY = bomb.localPosition.y;
        m_bombHideY = m_bombShowY - 2.0f;
        bomb.localPosition = new Vector3(bomb.localPosition.x, m_bombHideY, bomb.localPosition.z);
        col.enabled = false;
    }

    public void Run()
    {
        // Cancelling first keeps repeated Run calls, such as resuming after a pause, from stacking
        // several repeating invokes.
        Pause();
        // A random start delay of 0.2 to 1.0 s and a period of 0.8 to 1.2 s per hole keep the
        // holes out of step.
        InvokeRepeating("UpdateMouse", Random.Range(0.2f, 1.0f), Random.Range(0.8f, 1.2f));
    }
    /// <summary>
    /// Snaps both items down at once instead of tweening, and kills running tweens so none lifts
    /// them back up. It zeroes the shared count, so once every hamster has paused the count is 0.
    /// </summary>
    public void Pause()
    {
        CancelInvoke("UpdateMouse");
        col.enabled = false;
        transform.localPosition = new Vector3(transform.localPosition.x, m_hideY, transform.localPosition.z);
        bomb.localPosition = new Vector3(bomb.localPosition.x, m_bombHideY, bomb.localPosition.z);
        transform.DOKill();
        bomb.DOKill();
        m_currentCount = 0;
    }
    private void UpdateMouse()
    {
        if (m_enable)
        {
            // A value above 0.65 picks the bomb, so roughly 35 percent of ticks are bomb ticks and
            // 65 percent hamster ticks.
            if (Random.value > 0.65f)
                m_HammerOrBomb = false;
            else
                m_HammerOrBomb = true;

            if (m_HammerOrBomb)
            {
                // Anything standing is lowered before a new item can rise, so one tick either
                // hides an item or may raise the chosen one, never both. The 0.1 margin treats a
                // nearly finished tween as arrived.
                if (bomb.localPosition.y >= m_bombShowY - 0.1f)
                {
                    bomb.DOLocalMoveY(m_bombHideY, 0.1f);
                    col.enabled = false;
                    m_currentCount--;
                }
                else if (transform.localPosition.y >= m_showY - 0.1f)
                {
                    transform.DOLocalMoveY(m_hideY, 0.1f);
                    col.enabled = false;
                    m_currentCount--;
                }
                else if (m_currentCount == 0 || Random.value > 0.85f)
                {
                    if (m_currentCount < maxCount)
                    {
                        if (transform.localPosition.y <= m_hideY + 0.1f)
                        {
                            transform.DOLocalMoveY(m_showY, 0.1f);
                            col.enabled = true;
                            m_currentCount++;
                        }
                    }
                }
            }
            else
            {
                // Mirrors the hamster branch with the checks swapped: a standing hamster is
                // lowered first, then a standing bomb.
                if (transform.localPosition.y >= m_showY - 0.1f)
                {
                    transform.DOLocalMoveY(m_hideY, 0.1f);
                    col.enabled = false;
                    m_currentCount--;
                }
                else if (bomb.localPosition.y >= m_bombShowY - 0.1f)
                {
                    bomb.DOLocalMoveY(m_bombHideY, 0.1f);
                    col.enabled = false;
                    m_currentCount--;
                }
                else if (m_currentCount == 0 || Random.value > 0.85f)
                {
                    if (m_currentCount < maxCount)
                    {
                        if (bomb.localPosition.y <= m_bombHideY + 0.1f)
                        {
                            bomb.DOLocalMoveY(m_bombShowY, 0.1f);
                            col.enabled = true;
                            m_currentCount++;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The click sound plays for any press while enabled. A hit needs the chosen item within 0.2 of
    /// its shown height, a wider margin than the 0.1 used when raising, so a press late in the rise
    /// still counts. Killing the tween stops a pending hide from pulling the item away
    /// mid-animation.
    /// </summary>
    public void CheckHit()
    {
        if (m_enable)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if (m_HammerOrBomb)
            {
                if (transform.localPosition.y >= m_showY - 0.2f)
                {
                    transform.DOKill();
                    StartCoroutine(PlayHitHamsterAnim());
                }
            }
            else
            {
                if (bomb.localPosition.y >= m_bombShowY - 0.2f)
                {
                    bomb.DOKill();
                    StartCoroutine(PlayHitBombAnim());
                }
            }
        }
    }
    /// <summary>
    /// Scores first, then blocks input. The hammer sits 0.6 above the collider, tilts 15 degrees in
    /// 0.2 s, and shrinks away between 0.4 s and 0.6 s before it is destroyed. The sprite changes
    /// at 0.2 s and 0.4 s and is restored at 0.7 s, then the hamster slides down over 0.1 s.
    /// </summary>
    private IEnumerator PlayHitHamsterAnim()
    {
        WhacAMoleGameManager.instance.AddHitHammerCount();
        m_enable = false;
        GameObject hammer = Instantiate<GameObject>(WhacAMoleGameManager.instance.gameController.hammerPrefab);
        hammer.transform.parent = transform.parent;
        hammer.transform.localScale = WhacAMoleGameManager.instance.gameController.hammerPrefab.transform.localScale;
        hammer.transform.localPosition = col.transform.localPosition + new Vector3(0f, 0.6f);
        Transform hImage = hammer.transform.GetChild(0);
        hImage.DOLocalRotate(new Vector3(0f, 0f, 15f),0.2f).SetEase(Ease.InQuint);
        hammer.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.4f).OnComplete(()=>
        {
            Destroy(hammer);
        });
        yield return new WaitForSeconds(0.2f);

        m_sr.sprite = hamsterState2;
        yield return new WaitForSeconds(0.2f);

        m_sr.sprite = hamsterState3;
        yield return new WaitForSeconds(0.3f);

        m_sr.sprite = hamsterState1;

        yield return transform.DOLocalMoveY(m_hideY, 0.1f).WaitForCompletion();

        // Input and the shared slot are given back only while a round is running; after a stop,
        // Pause has already zeroed the count.
        if (WhacAMoleGameManager.instance.isRunningGame)
        {
            m_enable = true;

            col.enabled = false;
            m_currentCount--;
        }
    }

    /// <summary>
    /// Costs a life before anything else, which can end the round through StopGame. The hammer
    /// lands lower here, 0.3 above the collider.
    /// </summary>
    private IEnumerator PlayHitBombAnim()
    {
        WhacAMoleGameManager.instance.ReduceLife();
        m_enable = false;
        GameObject hammer = Instantiate<GameObject>(WhacAMoleGameManager.instance.gameController.hammerPrefab);
        hammer.transform.parent = transform.parent;
        hammer.transform.localScale = WhacAMoleGameManager.instance.gameController.hammerPrefab.transform.localScale;
        hammer.transform.localPosition = col.transform.localPosition + new Vector3(0f, 0.3f);
        Transform hImage = hammer.transform.GetChild(0);
        hImage.DOLocalRotate(new Vector3(0f, 0f, 15f), 0.2f).SetEase(Ease.InQuint);
        hammer.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.4f).OnComplete(() =>
        {
            Destroy(hammer);
        });
        yield return new WaitForSeconds(0.2f);

        // The bomb is snapped fully up because the DOKill in CheckHit may have stopped it up to
        // 0.2 short of its shown height.
        bomb.localPosition = new Vector3(bomb.localPosition.x, m_bombShowY, bomb.localPosition.z);

        GameObject bombInstance = Instantiate<GameObject>(WhacAMoleGameManager.instance.gameController.bombParticle);
        bombInstance.transform.parent = transform.parent;
        bombInstance.transform.localScale = WhacAMoleGameManager.instance.gameController.bombParticle.transform.localScale;
        bombInstance.transform.position = bomb.transform.position;
        Destroy(bombInstance,2.0f);
        AudioManager.Instance.PlaySoundEffect("InGame/bomb");
        Sequence seq = DOTween.Sequence();
        // Each scale target is computed when the sequence is built, so all three steps are
        // relative to the starting scale. It goes wider and shorter by 0.12, then narrower and
        // taller by 0.12, then back, 0.3 s in total, matching the wait below.
        seq.Append(bomb.transform.DOScale(bomb.transform.localScale + new Vector3(0.12f, -0.12f, 0.0f),0.1f));
        seq.Append(bomb.transform.DOScale(bomb.transform.localScale + new Vector3(-0.12f, 0.12f, 0.0f),0.1f));
        seq.Append(bomb.transform.DOScale(bomb.transform.localScale, 0.1f));
        seq.Play();
        // When the squash ends, the bomb drops to its hidden height at once, with no slide.
        seq.OnComplete(() => 
        {
            bomb.localPosition = new Vector3(bomb.localPosition.x, m_bombHideY, bomb.localPosition.z);
        });

        yield return new WaitForSeconds(0.3f);
        if (WhacAMoleGameManager.instance.isRunningGame)
        {
            m_enable = true;
            col.enabled = false;
            m_currentCount--;
        }
    }
}
