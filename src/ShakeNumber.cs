/*
 * Every tenth frame, shows number plus a random offset in the UILabel on this object.
 */
using UnityEngine;

[System.Serializable]
public class ShakeNumber : MonoBehaviour
{
	public int number;

public void  Update (){
		// The integer range excludes 20, so 100 shows values from 80 to 119.
		if(Time.frameCount%10==0) (GetComponent(typeof(UILabel)) as UILabel).text = (number+Random.Range(-20,20)).ToString();
	}
}
