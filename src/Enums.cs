// The project's own enums and the tutorial stage holder, as the scripts use them.
using UnityEngine;

// Garage modes; ChangeMode(int) also takes 13 (tutorial pause), 14 (back to the garage), 18 (end of pause).
public enum gameMode { Garage, ExamineCondition, PartSelect, PartSelectMount, PartUnMount, PartMount, Computer, ComputerChiptune }

// The way a part moves off when unmounted (PartScript.CalcUnmountDir).
public enum direction { front, up, down, back, right, left }

// Mouse axes read by mouseLook.
public enum Axes { MouseXandY, MouseX, MouseY }

// One tutorial stage: objects shown and hidden when it starts.
[System.Serializable]
public class _stageAction
{
	public GameObject[] stage_enable = new GameObject[0];
	public GameObject[] stage_disable = new GameObject[0];
}
