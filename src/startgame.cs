using UnityEngine;

/// <summary>
/// Start button in the menu: begins a run. setup and playerCon show it again when a run ends.
/// </summary>
public class startGame : MonoBehaviour
{
    public GameObject littleShip;

    void OnMouseUp ()
    {
        setup.score = 0;
        setup.lives = 3;
        // The spare-life icons are made anew, at the places myShot uses.
        foreach (GameObject icon in GameObject.FindGameObjectsWithTag("littleShip"))
            Destroy(icon);
        for (int n = 2; n <= setup.lives; n++)
            Instantiate(littleShip, new Vector3(7.4f - n * 0.8f, -9.5f, 0.0f), Quaternion.identity);

        // Level 0 makes nextLevel place the ship; with the menu formation gone, the poll starts
        // level 1.
        setup.level = 0;
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("alien"))
            Destroy(item);
        setup.gameState = 1;
        gameObject.SetActive(false);
    }
}
