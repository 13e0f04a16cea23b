/*
 * Draws the integer in value as a row of digit objects from nums, made children of this object and
 * spaced 0.6 apart. It redraws every 1.5 seconds, and other scripts set value and call showValue
 * to redraw at once.
 */
using UnityEngine;

public class numbers : MonoBehaviour
{
    public GameObject[] nums;
    public int value;
    private int remaining;
    private int powMult;
    private int digit;
    private float offset;
    private GameObject digitClone;

    void Start ()
    {
        InvokeRepeating("showValue",0.0f,1.5f);
    }

    public	void showValue ()
    {
        foreach(Transform child in gameObject.transform)
        {
            Destroy(child.gameObject);
        }

        remaining = value;
        offset = 0.0f;

        if (remaining == 0)
        {
            digitClone = (GameObject) Instantiate(nums[0],transform.position + new Vector3 (offset,0.0f,0.0f),transform.rotation);
            digitClone.transform.parent = transform;
        }
        else
        {

            for (int i = 5; i >= 0; i--)
            {
                powMult = (int) Mathf.Pow(10.0f,i);
                // Leading zeros are skipped but inner ones are kept. For 1050, every place from
                // 1000 down passes because value is at least that place, so 1, 0, 5, 0 are drawn.
                // A negative value passes no place and draws nothing.
                if (remaining >= powMult || value >= powMult)
                {
                    digit = remaining / powMult;
                    remaining = remaining % powMult;
                    // nums is indexed by the digit, so it needs entries for 0 through 9.
                    digitClone = (GameObject) Instantiate(nums[digit],transform.position + new Vector3 (offset,0.0f,0.0f),transform.rotation);
                    digitClone.transform.parent = transform;
                    offset=offset + 0.6f;
                }	
            }	
        }
    }	
}
