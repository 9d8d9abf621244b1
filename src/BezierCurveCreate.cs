/*
 * At Start, precomputes a cubic Bézier path from four marker objects' local positions into a
 * 60-entry list. The markers are read only then. SetPoint rewinds to the start and begins
 * playback. FixedUpdate then steps localPosition through the list and deactivates the object at
 * entry 60. mMove shows whether playback is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierCurveCreate : MonoBehaviour 
{
	public GameObject mStartPos;
	public GameObject mEndPos;
	public GameObject mC1;
	public GameObject mC2;
	public float fCurvePoint = 0.5f;
	public float fPlayTime = 1f;

	private bool mUpdate;

	private float mNowTime;
	public int mIndex;
	public List<Vector3> CurveList = new List<Vector3>();
	private Vector3[] cp = new Vector3[4]; 

	public bool mMove;
	public bool bTest;

	void Start () 
	{
		ComputeBezier();
	}
	
	void Update () 
	{
		if(bTest)
		{
			SetPoint(); 
			bTest = false;
		}
	}

	void FixedUpdate ()
	{
		if(mUpdate)
		{
			if(mIndex < 0)
			{
				mUpdate = false;
				mMove = false;
				return;
			}

			if(mIndex >= 60)
			{
				mUpdate = false;
				mMove = false;
				gameObject.SetActive(false);
				return;
			}

			mNowTime += Time.deltaTime;
			// mNowTime is never reset after a step, so once it passes 0.017 the index advances one
			// entry on every FixedUpdate.
			if(mNowTime > 0.017)
			{
				gameObject.transform.localPosition = CurveList[mIndex++];
			}
		}

	}
		
	// 플레이 시작 점 할당
	public void SetPoint()
	{
		mNowTime = 0f;
		mIndex = 0;

		// 이팩트 활성화
		mUpdate = true;
		mMove = true;
	}

	private Vector3 PointOnCubicBezier(float t)
	{
		Vector3 p;
		float cx = 1f - t;
		float cx3 = cx * cx * cx;
		float t3 = t * t * t;

		p.x = (cx3 * cp[0].x) + (3f * t * (cx * cx) * cp[1].x) + (3f * (t * t) * cx * cp[2].x) + (t3 * cp[3].x);
        p.y = (cx3 * cp[0].y) + (3f * t * (cx * cx) * cp[1].y) + (3f * (t * t) * cx * cp[2].y) + (t3 * cp[3].y);
		p.z = -10;
		return p;
	}

	private void ComputeBezier()
	{
		cp[0] = mStartPos.transform.localPosition;
		cp[3] = mEndPos.transform.localPosition;

		cp[1] = mC1.transform.localPosition;
		cp[2] = mC2.transform.localPosition;

		// 각각 x,y 한번에 그린다 
		float fValue = fPlayTime*60f;
		int nStep = (int)fValue;
		CurveList.Clear();
		// With fPlayTime 0.5, nStep is 30 and the step is 1/29, so t runs from 0 to 1 over 30
		// entries, and entries 30 to 59 repeat the end point. With fPlayTime above 1, more than 60
		// entries are made, but only the first 60 are ever played.
		float fStepValue = 1f / (nStep-1) ;
        Vector3 pos;
        int nIndex  = 0;
        for (; nIndex < nStep; nIndex++)
		{
            pos = PointOnCubicBezier(nIndex * fStepValue);
            CurveList.Add(pos);
        }

        // 남는 프레임은 다 ..
        for (; nIndex < 60; nIndex++)
        {
            pos = PointOnCubicBezier((nStep - 1) * fStepValue);
            CurveList.Add(pos);
        }
    }
}
