using UnityEngine;

/// <summary>
/// Draws value as child digit sprites, rebuilt every 1.5 seconds and on each direct call.
/// </summary>
public class numbers : MonoBehaviour
{
    public GameObject[] nums;
    public int value;
    private int val1;
    private int powMult;
    private int digit;
    private float offset;
    private GameObject myShotClone;

    void Start ()
    {
        InvokeRepeating("showValue",0.0f,1.5f);
    }

    public	void showValue ()
    {
        // Old digits are cleared first, so repeated calls do not stack sprites.
        foreach(Transform child in gameObject.transform)
        {
            Destroy(child.gameObject);
        }

        val1 = value;
        offset = 0.0f;

        // Zero needs its own case because the loop below emits no digit for it.
        if (val1 == 0)
        {
            myShotClone = (GameObject) Instantiate(nums[0],transform.position + new Vector3 (offset,0.0f,0.0f),transform.rotation);
            myShotClone.transform.parent = transform;
        }
        else
        {

            for (int i = 5; i >= 0; i--)
            {
                powMult = (int) Mathf.Pow(10.0f,i);
                // Once a leading digit exists, value >= powMult keeps inner zeros. For example,
                // 105 draws 1, 0, 5.
                if (val1 >= powMult || value >= powMult)
                {
                    digit = val1 / powMult;
                    val1 = val1 % powMult;
                    myShotClone = (GameObject) Instantiate(nums[digit],transform.position + new Vector3 (offset,0.0f,0.0f),transform.rotation);
                    myShotClone.transform.parent = transform;
                    // Each digit is placed 0.6 units right of the previous one.
                    offset=offset + 0.6f;
                }	
            }	
        }
    }	
}
