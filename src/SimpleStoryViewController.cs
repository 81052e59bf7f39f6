/*
 * Plays a scripted cutscene by running the model's rows one after another as coroutines. Awake
 * builds the model from the CSV asset and hides the object. NextStep fetches the next row,
 * activates the object if needed and starts ParseStory. ParseStory dispatches on the action and,
 * once that action's coroutine finishes, calls NextStep again, so the chain runs by itself until a
 * hide_story row or the end of the list. Targets are looked up by object name each time. The
 * darkening mask passes from show_story to hide_story through its name under the root Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// 简单剧情系统的逻辑类
/// </summary>
public class SimpleStoryViewController : MonoBehaviour {
    public event Action OnStoryHideAction;

    public TextAsset storyCSV;
    /// <summary>
    /// 左侧对话框样式
    /// </summary>
    public DialogViewController leftDialogPrefab;
    /// <summary>
    /// 右侧对话框样式
    /// </summary>
    public DialogViewController rightDialogPrefab;
    protected SimpleStoryModel m_model;

    void Awake() {
        if (storyCSV) {
            m_model = new SimpleStoryModel();
            m_model.InitData(storyCSV.ToString());
        }
        // The object stays hidden until NextStep finds a row to play.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 指向下一个剧情
    /// </summary>
    public virtual void NextStep() {
        if (m_model != null) {
            SimpleStoryVO vo = m_model.GetNextStep();
            if (vo != null) {
                // Unity cannot start a coroutine on an inactive object, so the object is shown
                // before the step starts.
                if (!gameObject.activeInHierarchy) {
                    gameObject.SetActive(true);
                }

                StartCoroutine(ParseStory(vo));
            }
        }
    }

    /// <summary>
    /// 解析剧情关卡行为
    /// </summary>
    protected virtual IEnumerator ParseStory(SimpleStoryVO vo) {
        // Actions are matched case-insensitively. An unmatched or empty action ends the chain silently.
        string action = vo.action == null ? string.Empty : vo.action.ToLower();
        switch (action) {
            case "interval":
                // A pure pause: during 1 and wait 0.5 hold the chain for 1.5 seconds.
                yield return new WaitForSeconds(vo.during + vo.wait);
                NextStep();
                break;
            case "move_to":
                yield return StartCoroutine(ActionMoveTo(vo));
                NextStep();
                break;
            case "face":
                yield return StartCoroutine(ActionFace(vo));
                NextStep();
                break;
            case "anim":
                yield return StartCoroutine(ActionAnim(vo));
                NextStep();
                break;
            case "fade":
                yield return StartCoroutine(ActionFade(vo));
                NextStep();
                break;
            case "say":
                yield return StartCoroutine(ActionSay(vo));
                NextStep();
                break;
            case "show_story":
                yield return StartCoroutine(ActionShowStory(vo));
                NextStep();
                break;
            // Unlike every other case, hide_story does not call NextStep, so it ends the chain.
            case "hide_story":
                yield return StartCoroutine(ActionHideStory(vo));
                break;
        }
    }

    /// <summary>
    /// 对象位移
    /// </summary>
    protected virtual IEnumerator ActionMoveTo(SimpleStoryVO vo) {
        // If no object has this name, the move is skipped but the wait still happens.
        GameObject target = GameObject.Find(vo.target);
        if (target) {
            if (vo.anim != null) {
                PlayAnimation(target, vo);
            }
            if (vo.value != null) {
                // The value must be exactly three comma-separated numbers, such as "1.5,0,-2"; any
                // other count leaves the object in place.
                string[] temp = vo.value.Split(',');
                if (temp.Length == 3) {
                    Vector3 pos = new Vector3(float.Parse(temp[0], CultureInfo.InvariantCulture), float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture));
                    // The tween lasts during seconds but the coroutine only waits wait seconds, so
                    // when wait is shorter than during the next step starts while the move is
                    // still running.
                    target.transform.DOLocalMove(pos, vo.during);
                }
            }
        }
        yield return new WaitForSeconds(vo.wait);
    }

    /// <summary>
    /// 对象面相方向
    /// </summary>
    protected virtual IEnumerator ActionFace(SimpleStoryVO vo) {
        GameObject target = GameObject.Find(vo.target);
        if (target) {
            if (vo.value != null) {
                Vector3 sc = target.transform.localScale;
                // Only the x scale is set, so a value of -1 mirrors the object horizontally and 1
                // restores it.
                sc.x = float.Parse(vo.value, CultureInfo.InvariantCulture);
                target.transform.localScale = sc;
            }
        }
        yield return new WaitForSeconds(vo.wait);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    protected virtual IEnumerator ActionAnim(SimpleStoryVO vo) {
        GameObject target = GameObject.Find(vo.target);
        if (target) {
            if (vo.anim != null) {
                PlayAnimation(target, vo);
            }
        }
        yield return new WaitForSeconds(vo.wait);
    }

    /// <summary>
    /// 对象淡入
    /// </summary>
    protected virtual IEnumerator ActionFade(SimpleStoryVO vo) {
        GameObject target = GameObject.Find(vo.target);
        if (target) {
            if (vo.value != null) {
                float fade = float.Parse(vo.value, CultureInfo.InvariantCulture);
                // sharedMaterial changes the material asset itself, so every renderer using it
                // fades along with this one.
                Material m = target.GetComponentInChildren<SpriteRenderer>().sharedMaterial;
                m.DOFade(fade, vo.during);
            }
        }
        yield return new WaitForSeconds(vo.wait);
    }

    /// <summary>
    /// 对象文字
    /// </summary>
    protected virtual IEnumerator ActionSay(SimpleStoryVO vo) {
        GameObject target = GameObject.Find(vo.target);
        if (target) {
            if (vo.anim != null) {
                PlayAnimation(target, vo);
            }
            if (vo.value != null) {
                GameObject canvas = GameObject.Find("/Canvas");
                if (canvas) {
                    // A speaker with a negative world x gets the left dialog style; anything else
                    // gets the right one.
                    if (target.transform.position.x < 0) {
                        DialogViewController dialog = Instantiate(leftDialogPrefab);
                        dialog.transform.SetParent(canvas.transform);
                        dialog.transform.localPosition = leftDialogPrefab.transform.localPosition;
                        dialog.transform.localScale = leftDialogPrefab.transform.localScale;
                        dialog.SetText(vo.value);
                        // The bubble lives for during seconds while the step waits wait plus
                        // during, so it is gone by the time the next step starts.
                        Destroy(dialog.gameObject, vo.during);
                    }
                    else {
                        DialogViewController dialog = Instantiate(rightDialogPrefab);
                        dialog.transform.SetParent(canvas.transform);
                        dialog.transform.localPosition = rightDialogPrefab.transform.localPosition;
                        dialog.transform.localScale = rightDialogPrefab.transform.localScale;
                        dialog.SetText(vo.value);
                        Destroy(dialog.gameObject, vo.during);
                    }
                }
            }
        }
        yield return new WaitForSeconds(vo.wait + vo.during);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    protected virtual void PlayAnimation(GameObject target, SimpleStoryVO vo) {
        // Plays the named state on layer 0, starting a quarter of the way through its normalised
        // time.
        target.GetComponent<Animator>().Play(vo.anim, 0, 0.25f);
    }

    /// <summary>
    /// 开始剧情
    /// </summary>
    protected virtual IEnumerator ActionShowStory(SimpleStoryVO vo) {
        GameObject canvas = GameObject.Find("/Canvas");
        //遮罩渐入
        if (canvas) {
            // The name StoryMask is how ActionHideStory finds this object again later.
            GameObject mask = new GameObject("StoryMask");
            Image img = mask.AddComponent<Image>();
            img.gameObject.layer = LayerMask.NameToLayer("UI");
            // A 2048 by 2048 black image, centred on the canvas, fades from transparent to half
            // opacity over during seconds before the wait begins.
            img.rectTransform.sizeDelta = new Vector2(2048, 2048);
            img.rectTransform.SetParent(canvas.transform);
            img.rectTransform.localScale = Vector3.one;
            img.rectTransform.localPosition = Vector3.zero;
            img.color = new Color(0, 0, 0, 0);
            yield return img.DOFade(0.5f, vo.during).WaitForCompletion();
        }
        yield return new WaitForSeconds(vo.wait);
    }

    /// <summary>
    /// 结束剧情
    /// </summary>
    protected virtual IEnumerator ActionHideStory(SimpleStoryVO vo) {
        GameObject storyMask = GameObject.Find("/Canvas/StoryMask");
        //遮罩渐出
        if (storyMask) {
            Image img = storyMask.GetComponent<Image>();
            // The mask fades out fully before it is destroyed; if no mask exists, the step goes
            // straight to the wait.
            yield return img.DOFade(0, vo.during).WaitForCompletion();
            Destroy(storyMask);
        }

        yield return new WaitForSeconds(vo.wait);

        // Listeners are told the story ended before this object deactivates.
        if (OnStoryHideAction != null) {
            OnStoryHideAction();
        }
        gameObject.SetActive(false);
        StopAllCoroutines();
    }
} // class
