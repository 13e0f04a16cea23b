/*
 * On start, creates three digit objects one unit apart and two units below this one, each showing
 * number[0]'s sprite; digitPos needs three slots.
 */
using UnityEngine;

public class score : MonoBehaviour
{

    public GameObject digit;
    public SpriteRenderer[] number;
    public GameObject[] digitPos;


    void Start ()
    {

        for (int i=0; i<3; i++)
        {
            digitPos[i] = (GameObject) Instantiate(digit,transform.position+new Vector3 (i,-2.0f,0.0f),transform.rotation);
            digitPos[i].GetComponent<SpriteRenderer>().sprite = number[0].sprite;
        }
    }



}
