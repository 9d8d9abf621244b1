/*
 * One reel of the slot: the three symbols it shows (rows top to bottom) and its turning. Each step
 * of the turning is a DOTween move of one row, so DOPause and DOPlay on its transform hold and
 * release it; once its time is up it stands on the outcome and tells the slot.
 */
using UnityEngine;
using DG.Tweening;

public class SlotReel : MonoBehaviour {

	public float stepTime = 0.05f;
	public float rowHeight = 100f;
	[HideInInspector]
	public int[] symbols = new int[3];
	[HideInInspector]
	public bool isTurning = false;
	int[] result;
	float stopTime;

	void Start()
	{
		for (int i = 0; i < symbols.Length; i++)
			symbols[i] = Random.Range(0, GM.slot.scatter + 1);
	}

	public void StartSpin(int[] rows, float spinTime)
	{
		result = rows;
		stopTime = Time.time + spinTime;
		isTurning = true;
		Step();
	}

	/* One row down: a new symbol comes in on top */
	void Step()
	{
		if (!isTurning)		return;
		if (Time.time >= stopTime)
		{
			Stop();
			return;
		}
		symbols[2] = symbols[1];
		symbols[1] = symbols[0];
		symbols[0] = Random.Range(0, GM.slot.scatter + 1);
		transform.localPosition = new Vector3(transform.localPosition.x, rowHeight, 0);
		transform.DOLocalMoveY(0, stepTime).OnComplete(Step);
	}

	public void Stop()
	{
		if (!isTurning)		return;
		isTurning = false;
		transform.DOKill();
		result.CopyTo(symbols, 0);
		transform.localPosition = new Vector3(transform.localPosition.x, 0, 0);
		GM.slot.ReelStopped();
	}
}
