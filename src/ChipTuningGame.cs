/*
 * Runs a puzzle of three values from 1 to 9, each shown as a box whose height, position and colour
 * follow its value. Plus and Minus move the chosen value one way and the other two the opposite
 * way, then wrap any value that leaves the range. Update redraws the boxes and shows the good text
 * only when all three match. Save stores five times the shared value in GlobalData.TunedVal on a
 * match, otherwise a random negative value, and then hides the game.
 */
using UnityEngine;

[System.Serializable]
public class ChipTuningGame : MonoBehaviour
{
	// Script for Chip tuning game :D
	public GameObject[] boxes ;
	public int[] numbers;
	public UILabel status;
	
	/// <summary>
	/// Integer Random.Range excludes 10, so each value starts between 1 and 9; keeping the first
	/// two apart means the puzzle never starts solved.
	/// </summary>
	public virtual  void  Start (){
		numbers[0] = Random.Range(1, 10);
		numbers[1] = Random.Range(1, 10);
		numbers[2] = Random.Range(1, 10);
		
		while (numbers[0]==numbers[1])
		{
			numbers[1] = Random.Range(1, 10);
		}
	}
	public virtual  void  Plus ( int  no  ){
		if (no==0)
		{
			numbers[0] = numbers[0]+1;
			numbers[1] = numbers[1]-1;
			numbers[2] = numbers[2]-1;
		}
		if (no == 1)
		{
			numbers[0] = numbers[0]-1;
			numbers[1] = numbers[1]+1;
			numbers[2] = numbers[2]-1;
		}
		if (no == 2)
		{
			numbers[0] = numbers[0]-1;
			numbers[1] = numbers[1]-1;
			numbers[2] = numbers[2]+1;
		}
		
		CorrectNumbers();
	}
	
	public virtual  void  CorrectNumbers (){
		for ( int  i  = 0; i < 3; i++)
		{
			// Values wrap around: 0 becomes 9 and 10 becomes 1.
			if (numbers[i]<1)
				numbers[i] = 9;
			if (numbers[i]>9)
				numbers[i] = 1;
		}
	}
	
	public virtual  void  Minus ( int  no  ){
		if (no==0)
		{
			numbers[0] = numbers[0]-1;
			numbers[1] = numbers[1]+1;
			numbers[2] = numbers[2]+1;
		}
		if (no == 1)
		{
			numbers[0] = numbers[0]+1;
			numbers[1] = numbers[1]-1;
			numbers[2] = numbers[2]+1;
		}
		if (no == 2)
		{
			numbers[0] = numbers[0]+1;
			numbers[1] = numbers[1]+1;
			numbers[2] = numbers[2]-1;
		}
		
		CorrectNumbers();
	}
	
	public virtual  void  Update (){
		// RESIZE BOX
		
		boxes[0].transform.localScale = new Vector3(142.5105f, numbers[0]*15, 142.5105f);
		boxes[1].transform.localScale = new Vector3(142.5105f, numbers[1]*15, 142.5105f);
		boxes[2].transform.localScale = new Vector3(142.5105f, numbers[2]*15, 142.5105f);
		// The centre is -100 plus half of the height (value times 15), so each box's bottom stays
		// at -100; value 9 gives height 135 centred at -32.5.
		Vector3 pos0 = boxes[0].transform.localPosition;
		pos0.y = -100 + (numbers[0]*7.5f);
		boxes[0].transform.localPosition = pos0;
		Vector3 pos1 = boxes[1].transform.localPosition;
		pos1.y = -100 + (numbers[1]*7.5f);
		boxes[1].transform.localPosition = pos1;
		Vector3 pos2 = boxes[2].transform.localPosition;
		pos2.y = -100 + (numbers[2]*7.5f);
		boxes[2].transform.localPosition = pos2;
		// Hue is value divided by 9 times 120, so value 3 gives hue 40.
		boxes[0].renderer.material.color = new ColorHSV(((float)numbers[0]/9)*120, 1, 0.75f).ToColor();
		boxes[1].renderer.material.color = new ColorHSV(((float)numbers[1]/9)*120, 1, 0.75f).ToColor();
		boxes[2].renderer.material.color = new ColorHSV(((float)numbers[2]/9)*120, 1, 0.75f).ToColor();
		
		if (numbers[0]==numbers[1] && numbers[1]==numbers[2])
		{
			status.text = Localization.instance.Get("EEpromText_Good");
		}else
		{
			status.text = Localization.instance.Get("EEpromText_Bad");
		}
	}
	
	public virtual  void  Save (){
		if (numbers[0]==numbers[1] && numbers[1]==numbers[2])
		{
			GlobalData.TunedVal = numbers[0]*5;
		}else
		{
			GlobalData.TunedVal = Random.Range(-50, -10);
		}
		Debug.Log("Save Tune :"+GlobalData.TunedVal.ToString("0"));
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual  void  Main (){
	}
	
}
