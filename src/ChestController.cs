/*
 * Runs a three-chest pick game. Start draws the winning chest's name, and Win or Loose then plays
 * an open clip on one chest and a disappear clip on every other chest in Chests.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestController : MonoBehaviour {

    public string WinChest;
    public GameObject Bats;
    public List<GameObject> Chests = new List<GameObject>();

    void Start()
    {
        // Integer Range excludes its max, so this yields "0", "1" or "2". Chests must carry these
        // names to match.
        WinChest = UnityEngine.Random.Range(0, 3).ToString();
    }

    void Update()
    {
    }

    public void Win()
    {
        Chests.ForEach(p =>
        {
            if (p.name == WinChest)
                p.animation.Play("chestOpenWin");
            else
                p.animation.Play("chestDisappear");
        });
    }

    public void Loose(string cName)
    {
        Chests.ForEach(p =>
        {
            if (p.name == cName)
            {
                // Spawns Bats one unit above the chosen chest, unparented.
                Instantiate(Bats, p.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
                p.animation.Play("chestOpenLoose");
            }
            else
                p.animation.Play("chestDisappear");
        });
    }
}
