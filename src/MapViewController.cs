/*
 * Level map with one sprite per level under menuContainer; tapping a sprite loads its scene. Start
 * lights levels below UnlockManager's level and disables the colliders of the rest. When
 * sharedData holds "UnlockedMap", that 1-based level also stays untappable until ShowMenus fades
 * it in with particles and sound. UnlockMapEffect plays its flash only if "UnlockedMap" is still
 * in sharedData when it runs, and it removes the key.
 */
using UnityEngine;
using DG.Tweening;
using AssetBundleManagement;

public class MapViewController : MonoBehaviour {
    [Space]
    public Transform menuContainer;

    private SpriteRenderer[] m_meuns;
    private bool m_haveUnlockMap;
    private int m_currentUnlockMap;

    void Start() {
    	menuContainer.localScale = Vector3.zero;
    	// Children are taken in hierarchy order, and index i is level i + 1.
    	m_meuns = menuContainer.GetComponentsInChildren<SpriteRenderer>();
    	int unLockedLevel = UnlockManager.instance.GetUnlockMapLevel();
		if(BasePageManager.sharedData.ContainsKey("UnlockedMap"))
		{
		    m_currentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            BasePageManager.sharedData.Remove("UnlockedMap");
		    m_haveUnlockMap = true;
		    // The newly unlocked level's collider stays off until ShowMenus finishes fading it in.
		    m_meuns[m_currentUnlockMap - 1].GetComponent<Collider2D>().enabled = false;

            for (int i = 0; i < m_currentUnlockMap - 1; i++)
            {
                if (i < unLockedLevel)
                {
                    m_meuns[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f); ;
                }
                else
                {
                    m_meuns[i].GetComponent<Collider2D>().enabled = false;
                }
            }

            // Every level from the new one through index 5 is disabled, whatever the saved unlock
            // level. For example, with UnlockedMap 3 and unlock level 3, indices 0 and 1 are lit
            // and 2 to 5 are disabled, and 2 is re-enabled later.
            for (int i = m_currentUnlockMap - 1; i < 6; i++)
            {
                m_meuns[i].GetComponent<Collider2D>().enabled = false;
            }
		}
		else
		{
            for (int i = 0; i < m_meuns.Length; i++)
            {
		    	// Locked levels keep their authored colour and only lose their collider.
		    	if(i < unLockedLevel)
                {
		    	    m_meuns[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);;
		    	}
		    	else
                {
		    	    m_meuns[i].GetComponent<Collider2D>().enabled = false;
		    	}
		    }
		}
    }
    
    public void ShowMenus() {
        // The container scales in after 0.1 s. Only then does the new level fade to white and
        // become tappable.
        menuContainer.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() => {
        	if(m_haveUnlockMap)
        	{
                SpriteRenderer menu = m_meuns[m_currentUnlockMap-1];
        		menu.DOColor(Color.white, 0.5f).OnComplete(() => {
        			menu.GetComponent<Collider2D>().enabled = true;
        		});

        		menu.GetComponentInChildren<ParticleSystem>().Play();
        		AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1f, 0f);
        	}
        });
    }
    
    public void UnlockMapEffect() {
        if(BasePageManager.sharedData.ContainsKey("UnlockedMap")) {
		    int mapLevel = (int)BasePageManager.sharedData["UnlockedMap"];
		    BasePageManager.sharedData.Remove("UnlockedMap");
		    SpriteRenderer r = m_meuns[mapLevel - 1].GetComponent<SpriteRenderer>();
	        // The level turns dark and translucent (alpha 150/255), then fades fully out after 0.5
	        // s, in step with the particle's 0.5 s start delay.
	        r.color = new Color(0f, 0f, 0f, 150f / 255f);
	        ParticleSystem p = m_meuns[mapLevel - 1].GetComponentInChildren< ParticleSystem>();
            p.startDelay = 0.5f;
	        p.Play();
	        AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1f, 0.5f);
	        r.DOFade(0f, 0.5f).SetDelay(0.5f);
		}
    }
    
	private void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
	    // The tapped sprite's name selects the scene. The static nextScene tells that minigame
	    // which scene to load after its result.
	    switch (evt.pointerOnObject.name)
		{
		case "1":
	        PillowBattleManager.nextScene = "KitchenClean";
	        LoadLevel("PillowBattle", evt.pointerOnObject.transform);
	        break;
	     case "2":
        	HiddenGameManager.nextScene = "LaundryScene";
        	LoadLevel("Hidden", evt.pointerOnObject.transform);
	        break;
	     case "3":
	        LoadLevel("BreakScene", evt.pointerOnObject.transform);
	        break;
	     case "4":
	        WhacAMoleGameManager.nextScene = "CleanAndFeedDog";
	        LoadLevel("WhacAmole", evt.pointerOnObject.transform);
	        break;
	     case "5":
        	PillowBattleManager.nextScene = "CleanBathroom";
        	LoadLevel("CleanBathroom", evt.pointerOnObject.transform);
	        break;
	     case "6":
	        LoadLevel("GardenScene", evt.pointerOnObject.transform);
	        break;
		}
	}
	
	/// <summary>
	/// The Loading prefab waits 1.7 s with an interstitial ad. Meanwhile every menu loses its
	/// DOTweenAnimation, shrinks toward the container's origin after 0.4 s and disables its
	/// collider so no second tap is taken. The tapped button pulses to 0.85 and then settles at
	/// 0.75.
	/// </summary>
	private void LoadLevel(string levelName, Transform btn) {
	    AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
	    Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
    	loading.delay = 1.7f;
    	loading.adType = AdType.Interstitial;
    	loading.nextScene = levelName;
    	
    	
        foreach (SpriteRenderer menu in m_meuns) {
            Destroy(menu.GetComponent<DOTweenAnimation>());
            Vector3 pos = menu.transform.localPosition;
            pos.x = 0f;
            pos.y = 0f;
            menu.transform.DOScale(0f, 1f).SetEase(Ease.InBack).SetDelay(0.4f);
            menu.transform.DOLocalMove(pos, 1f).SetEase(Ease.InBack).SetDelay(0.4f);
            menu.GetComponent<Collider2D>().enabled = false;
        }

		Sequence shakeSeq = DOTween.Sequence();
		shakeSeq.Append(btn.DOScale(0.85f,0.2f));
		shakeSeq.Append(btn.DOScale(0.75f,0.2f));
		shakeSeq.Play();
	}
}
