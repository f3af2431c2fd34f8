/*
 * Stage select screen: a horizontal ScrollRect of ten pages with ten stage buttons each. Stages
 * past UIMain.clearStage are dimmed and disabled, and a click starts the chosen stage. Releasing a
 * drag snaps to the nearest page, or to the neighbour after a fast flick. The AutoScroll coroutine
 * eases there while b_AutoScroll blocks new snaps and button paging. Update crossfades one
 * background per page from the scroll position, using bg1 and bg2 as the visible pair, and SetPage
 * shows a single background once scrolling settles.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class SelectStageUI : MonoBehaviour {
	public Transform t_Content;
	public Button Btn_Back;
	List<CustomButton> Btn_StageNum = new List<CustomButton>();

	public GameObject g_Paging_Panel;
	public Button Btn_Prev;
	public Button Btn_Next;

	public GameObject g_BestStage;

	public ScrollRect mScrollRect;
	int page;
    public Image[] i_Paging;

    public Image[] img_BGImage;
    RectTransform[] rt_BGChild;
    float[] bgY;
    Image[] img_BGChildImage;
    Image[] img_BGChildImage2;
    int bg1; // 현재 바뀔 페이지
    int bg2; // 이전 페이지
    bool b_bgChange; // 배경이 바뀌어야하는 상태인가

	float pageNum = 10.0f;
	float autoScrollTime = 0.2f;
	bool b_AutoScroll;

    RectTransform rt;
	void Start () {
		Btn_Back.onClick.AddListener(() => { Out(); } );
		// Content child i is a page and its child j the button for stage i * 10 + j + 1.
		if(Btn_StageNum.Count == 0) 
			for(int i = 0; i < pageNum; ++i) 
				for(int j = 0; j < 10; ++j)
					Btn_StageNum.Add(t_Content.transform.GetChild(i).GetChild(j).GetComponent<CustomButton>()); 
		for(int i = 0; i < Btn_StageNum.Count; i++) 
		{
			Btn_StageNum[i].mSound = SoundManager.Sound._ui_click_gamePlay;
			Btn_StageNum[i].transform.GetChild(0).GetComponent<Text>().text = (i+1).ToString("00"); 
			Btn_StageNum[i].onCustomClick.AddListener(Click_StageSel); 
		}

		Btn_Prev.onClick.AddListener(() => { if(page > 0 && !b_AutoScroll) { page--; StartCoroutine(AutoScroll()); } } );
		Btn_Next.onClick.AddListener(() => { if(page < pageNum-1 && !b_AutoScroll && mScrollRect.velocity == Vector2.zero) { mScrollRect.velocity = new Vector2(-4000, 0); page++; StartCoroutine(AutoScroll()); } } );
		
		// OnEnable already ran before Start while the button list was empty, so it is repeated
		// here to lock the buttons and set the page.
		OnEnable();
	}

    public void OnEnable()
    {
        // Cached on first use: child 1 of each background is the moving part, with its resting y
        // in bgY, and child 0 is the faint overlay.
        if (rt_BGChild == null)
        {
            rt_BGChild = new RectTransform[img_BGImage.Length];
            bgY = new float[img_BGImage.Length];
            img_BGChildImage = new Image[img_BGImage.Length];
            img_BGChildImage2 = new Image[img_BGImage.Length];
            for (int i = 0; i < img_BGImage.Length; i++)
            {
                rt_BGChild[i] = img_BGImage[i].transform.GetChild(1).GetComponent<RectTransform>();
                bgY[i] = rt_BGChild[i].anchoredPosition.y;
                img_BGChildImage[i] = rt_BGChild[i].GetComponent<Image>();
                img_BGChildImage2[i] = img_BGImage[i].transform.GetChild(0).GetComponent<Image>();
            }
        }
        
        for (int i = 0; i < Btn_StageNum.Count; i++)
        {
            Image stage = Btn_StageNum[i].GetComponent<Image>();
            Text text = Btn_StageNum[i].transform.GetChild(0).GetComponent<Text>();
            // Index i is stage i + 1. With clearStage 3, stages 1 to 3 are playable, stage 4
            // onward drop to 0.3 alpha and are disabled, and the best-stage marker sits on stage
            // 3.
            if (i >= UIMain.Instance.clearStage)
            {
                stage.color = new Color(stage.color.r, stage.color.g, stage.color.b, 0.3f);
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0.3f);
                Btn_StageNum[i].enabled = false;
            }
            else
            {
                stage.color = new Color(stage.color.r, stage.color.g, stage.color.b, 1);
                text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
                Btn_StageNum[i].enabled = true;
            }

            if (i == UIMain.Instance.clearStage - 1)
            {
                g_BestStage.transform.position = Btn_StageNum[i].transform.position;
            }
        }

        // Opens on the current stage's page: stage 25 gives page 2 and normalized x 2 / 9, about
        // 0.22.
        page = (UIMain.Instance.nowStage - 1) / 10;
        mScrollRect.normalizedPosition = new Vector2(page / (pageNum - 1.0f), mScrollRect.normalizedPosition.y);
        ViewPaging();
        SetPage(page);
    }
	
	void ViewPaging()
	{
		for(int i = 0; i < i_Paging.Length; ++i)
			if(i == page)
				i_Paging[i].color = new Color(i_Paging[i].color.r, i_Paging[i].color.g, i_Paging[i].color.b, 1);
			else 
				i_Paging[i].color = new Color(i_Paging[i].color.r, i_Paging[i].color.g, i_Paging[i].color.b, 0.3f);				
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			Out();

		if(Input.GetMouseButtonUp(0) && !b_AutoScroll)
		{
			// The page whose position i / 9 lies closest wins: at x 0.30, page 3 (0.333) beats
			// page 2 (0.222). If the page is unchanged, a horizontal velocity beyond 3000 still
			// moves one page, with positive velocity going back.
			int previousPage = page;
			page = 0;
			float nearest = 100;
			for(int i = 0; i < pageNum; ++i)
			{
				float distance = Mathf.Abs(mScrollRect.normalizedPosition.x - 1.0f / (pageNum-1.0f) * i);
				if(nearest > distance)
				{
					nearest = distance;
					page = i;
				}
			}
			if(previousPage == page) {
				mScrollRect.elasticity = 0.5f;
				if(mScrollRect.velocity.x > 3000) {
					if(page > 0) page--;
				} else if(mScrollRect.velocity.x < -3000) {
					if(page < pageNum - 1) page++;
				}	
			}
			StartCoroutine(AutoScroll());
		}

        b_bgChange = true;
        for (int i = 0; i < img_BGImage.Length; i++)
        {
            // offset is the distance in pages from page i. Rounding it to one decimal through a
            // string counts anything under 0.05 as settled on that page, which skips the crossfade
            // this frame.
            float offset = Mathf.Abs(mScrollRect.normalizedPosition.x * (pageNum - 1.0f) - i);
            float roundedOffset = float.Parse(offset.ToString("0.0"));
            if (roundedOffset == 0)
            {
                bg1 = i;
                b_bgChange = false;
            }
        }
        if (b_bgChange)
        {
            float offset = Mathf.Abs(mScrollRect.normalizedPosition.x * (pageNum - 1.0f) - bg1);
            // Once bg1 is more than a page away it is hidden and bg2 takes its place.
            if (offset > 1)
            {
                img_BGImage[bg1].color = new Color(img_BGImage[bg1].color.r, img_BGImage[bg1].color.g, img_BGImage[bg1].color.b, 0);
                img_BGChildImage2[bg1].color = new Color(img_BGImage[bg1].color.r, img_BGImage[bg1].color.g, img_BGImage[bg1].color.b, 0);
                rt_BGChild[bg1].anchoredPosition = new Vector2(0, -1000);
                bg1 = bg2;
            }

            for (int i = 0; i < img_BGImage.Length; i++)
            {
                float pageOffset = Mathf.Abs(mScrollRect.normalizedPosition.x * (pageNum - 1.0f) - i);
                float roundedOffset = float.Parse(pageOffset.ToString("0.0"));
                // Other pages under one page away become bg2, and the rest are hidden and parked
                // at y -1000. All alphas are then zeroed, so only bg1 and bg2 get set below.
                if (roundedOffset < 1)
                {
                    if (i != bg1)
                    {
                        bg2 = i;
                    }
                }
                else
                {
                    if (i != bg1)
                    {
                        img_BGImage[i].color = new Color(img_BGImage[i].color.r, img_BGImage[i].color.g, img_BGImage[i].color.b, 0);
                        rt_BGChild[i].anchoredPosition = new Vector2(0, -1000);
                    }
                }
                img_BGImage[i].color = new Color(img_BGImage[i].color.r, img_BGImage[i].color.g, img_BGImage[i].color.b, 0);
                img_BGChildImage2[i].color = new Color(img_BGImage[i].color.r, img_BGImage[i].color.g, img_BGImage[i].color.b, 0);
            }

            float bg1Offset = Mathf.Abs(mScrollRect.normalizedPosition.x * (pageNum - 1.0f) - bg1);
            float bg2Offset = Mathf.Abs(mScrollRect.normalizedPosition.x * (pageNum - 1.0f) - bg2);
            // At 0.3 of the way from bg1 to bg2, bg1 gets (1 - 0.3) * 2 = 1.4 and bg2 gets 1 - 0.7
            // * 2 = -0.4. So bg2 appears only within half a page. Overlay alphas are capped at
            // 0.1.
            img_BGImage[bg1].color = new Color(img_BGImage[bg1].color.r, img_BGImage[bg1].color.g, img_BGImage[bg1].color.b, (1 - bg1Offset) * 2);
            img_BGChildImage2[bg1].color = new Color(img_BGImage[bg1].color.r, img_BGImage[bg1].color.g, img_BGImage[bg1].color.b, Mathf.Min(0.1f, (1 - bg1Offset) * 2 * 0.1f));
            img_BGImage[bg2].color = new Color(img_BGImage[bg2].color.r, img_BGImage[bg2].color.g, img_BGImage[bg2].color.b, 1 - bg2Offset * 2);
            img_BGChildImage2[bg2].color = new Color(img_BGImage[bg2].color.r, img_BGImage[bg2].color.g, img_BGImage[bg2].color.b, Mathf.Min(0.1f, (1 - bg2Offset * 2) * 0.1f));

            // For a positive resting y, the child sits at min(bgY, 2 * bgY * (1 - 2 * offset)).
            // With bgY 100, offset 0 keeps it at 100, 0.3 gives 80 and 0.5 gives 0.
            rt_BGChild[bg1].anchoredPosition = new Vector2(0, Mathf.Min(bgY[bg1], (bgY[bg1] + bgY[bg1] * (bg1Offset * -2) ) * 2));
            rt_BGChild[bg2].anchoredPosition = new Vector2(0, Mathf.Min(bgY[bg2], (bgY[bg2] + bgY[bg2] * (bg2Offset * -2) ) * 2));
        }
    }

	IEnumerator AutoScroll()
	{
		// The ScrollRect is disabled so dragging and inertia can't fight the ease. The sine of t /
		// 0.2 * π / 2 makes it an ease-out.
		mScrollRect.enabled = false;
		b_AutoScroll = true;
		float fromPos = mScrollRect.normalizedPosition.x;
		float toPos = page / (pageNum - 1.0f);
		for(float t = 0; t < autoScrollTime; t += Time.deltaTime)
		{
			float nt = Mathf.Clamp01(t / autoScrollTime);
			nt = Mathf.Sin(nt * Mathf.PI * 0.5f);
			float x = Mathf.Lerp(fromPos, toPos, nt);
			mScrollRect.normalizedPosition = new Vector2(x, mScrollRect.normalizedPosition.y);
			yield return 0;
		}
		ViewPaging();

		// The loop can stop short of the target, so the position snaps onto the page unless the
		// pointer is still held.
		if(!Input.GetMouseButton(0)) {
			mScrollRect.normalizedPosition = new Vector2(page / (pageNum - 1.0f), mScrollRect.normalizedPosition.y);
		}
		SetPage(page);
        b_AutoScroll = false;
		mScrollRect.enabled = true;
	}

	void Click_StageSel(CustomButton cb)
	{
		for(int i = 0; i < Btn_StageNum.Count; i++) {
			if(cb == Btn_StageNum[i])
			{
				UIMain.Instance.nowStage = i + 1;
                UIMain.Instance.mSTATE = UIMain.STATE._PLAY;
            }
		}
	}

    public void SetPage(int bg)
    {
        // Pages past the last background reuse it. The cache is built first if SetPage runs before
        // OnEnable.
        bg = Mathf.Min(bg, img_BGImage.Length - 1);
        if (rt_BGChild == null)
        {
            OnEnable();
        }
        for (int i = 0; i < img_BGImage.Length; i++)
        {
            img_BGImage[i].color = new Color(img_BGImage[i].color.r, img_BGImage[i].color.g, img_BGImage[i].color.b, 0);
            img_BGChildImage2[i].color = new Color(img_BGImage[i].color.r, img_BGImage[i].color.g, img_BGImage[i].color.b, 0);
            rt_BGChild[i].anchoredPosition = new Vector2(0, -1000);
        }
        img_BGImage[bg].color = new Color(img_BGImage[bg].color.r, img_BGImage[bg].color.g, img_BGImage[bg].color.b, 1);
        img_BGChildImage2[bg].color = new Color(img_BGImage[bg].color.r, img_BGImage[bg].color.g, img_BGImage[bg].color.b, 0.1f);
        rt_BGChild[bg].anchoredPosition = new Vector2(0, bgY[bg]);
    }

	void Out()
	{
        if (UIMain.Instance.mSTATE == UIMain.STATE._SELECTSTAGE)
        {   
            UIMain.Instance.mSTATE = UIMain.STATE._INTRO;
        }
        SoundManager.Instance.Play(SoundManager.Sound._ui_click_basic); 
	}
}
