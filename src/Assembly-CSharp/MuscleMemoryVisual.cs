/*
 * A text that spells out a random equation one token at a time: numberA, the operator, numberB,
 * "=", then the solution. Each time the text reaches its random target position, it shows the next
 * token and picks a new target, moving there at 2.5 units per second. After the solution is shown,
 * a new equation is drawn. Start draws the first equation before NewMath shows its first token.
 */
using System;
using UnityEngine;

public class MuscleMemoryVisual : MonoBehaviour
{
	private void Start()
	{
		this.mathText = base.GetComponent<TextMesh>();
		this.GrabEquation();
		this.NewMath();
	}

	private void Update()
	{
		if (Vector3.Distance(base.transform.localPosition, this.targetPos) < 0.05f)
		{
			this.NewMath();
			return;
		}
		print("MOVING!");
		base.transform.localPosition = Vector3.MoveTowards(base.transform.localPosition, this.targetPos, Time.deltaTime * 2.5f);
	}

	private void GrabEquation()
	{
		// Both operands range from 1 to 100 because the int upper bound is excluded, so the
		// divisor is never zero.
		this.numberA = UnityEngine.Random.Range(1, 101);
		this.numberB = UnityEngine.Random.Range(1, 101);
		int num = UnityEngine.Random.Range(0, 4);
		if (num == 0)
		{
			this.solution = this.numberA + this.numberB;
			this.mathType = "+";
			return;
		}
		if (num == 1)
		{
			this.solution = this.numberA - this.numberB;
			this.mathType = "-";
			return;
		}
		if (num == 2)
		{
			this.solution = this.numberA * this.numberB;
			this.mathType = "*";
			return;
		}
		// Integer division truncates, so 7 / 2 shows 3. Subtraction can go negative, so 5 - 9
		// shows -4.
		this.solution = this.numberA / this.numberB;
		this.mathType = "/";
	}

	private void NewMath()
	{
		this.targetPos = new Vector3(UnityEngine.Random.Range(-this.maxRangeX, this.maxRangeX), UnityEngine.Random.Range(-this.maxRangeY, this.maxRangeY), 0f);
		if (this.mathIndex == 0)
		{
			this.mathText.text = string.Concat(this.numberA);
		}
		else if (this.mathIndex == 1)
		{
			this.mathText.text = this.mathType;
		}
		else if (this.mathIndex == 2)
		{
			this.mathText.text = string.Concat(this.numberB);
		}
		else if (this.mathIndex == 3)
		{
			this.mathText.text = "=";
		}
		else if (this.mathIndex == 4)
		{
			this.mathText.text = string.Concat(this.solution);
		}
		this.mathIndex++;
		// The new equation is drawn right after its solution is shown, so the next token displayed
		// is the new numberA.
		if (this.mathIndex > 4)
		{
			this.mathIndex = 0;
			this.GrabEquation();
		}
	}

	private TextMesh mathText;

	[SerializeField]
	private float maxRangeX;

	[SerializeField]
	private float maxRangeY;

	private int numberA;

	private int numberB;

	private int solution;

	private string mathType;

	private int mathIndex;

	private Vector3 targetPos;
}
