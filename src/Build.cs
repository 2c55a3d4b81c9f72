/*
 * Lets the player place and remove blocks with the mouse and keeps them as text lines in a file
 * under persistentDataPath. Start selects type 1 and calls load, which recreates each stored block
 * and pushes its line into vectors. A press and release on the same rounded point either places
 * the selected block in the adjacent cell or, after a hold over half a second, removes the block
 * under the cursor. Block object names are indices into vectors, kept in step with ChangeName
 * through the PlayerPrefs keys "TL" and "Loading". Save writes vectors back out.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class Build : MonoBehaviour
{
    public Transform wood;
    public Transform glass;
    public Transform log;
    public Transform brick;
    public Transform stone;
    

    public int blockselected;
    public float timer;
    public bool timerstart = false;
    /// <summary>
    /// One "x,y,z,type" string per block; each block object's name is its index here.
    /// </summary>
    public UnityScript.Lang.Array vectors = new UnityScript.Lang.Array();
    public string fileName = "pos.txt";
    /// <summary>
    /// Score of the rounded hit point taken on press, compared on release.
    /// </summary>
    public int temppos;
    public TextWriter sw;
    public TextReader sr;

    public virtual void changeblock(int num)
    {
        blockselected = num;
    }

    public virtual void load()
    {
        // Loaded blocks are named from index 0 upward by ChangeName, in the same order their lines
        // are pushed.
        PlayerPrefs.SetInt("TL", 0);
        // A first run has no file yet, so there is nothing to load.
        if (!File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            return;
        }
        sr = new StreamReader(Application.persistentDataPath + "/" + fileName, true);
        string line = sr.ReadLine();

        while (line != null)
        {
            // The raw line is kept so that Save writes it back unchanged.
            vectors.Push(line);
            string[] splitlines = line.Split(',');
            var vec = new Vector3(int.Parse(splitlines[0]), int.Parse(splitlines[1]), int.Parse(splitlines[2]));
            Debug.Log(splitlines[0]);
            Transform block = null;
            // Type codes: 1 wood, 2 brick, 3 glass, 4 stone, 5 log; any other code creates no
            // object, but its line stays in vectors.
            int blockType = int.Parse(splitlines[3]);
            // Tells ChangeName to advance TL for each block created during loading.
            PlayerPrefs.SetInt("Loading", 1);
            if (blockType == 1) block = Instantiate(wood, vec, Quaternion.identity);
            else if (blockType == 2) block = Instantiate(brick, vec, Quaternion.identity);
            else if (blockType == 3) block = Instantiate(glass, vec, Quaternion.identity);
            else if (blockType == 4) block = Instantiate(stone, vec, Quaternion.identity);
            else if (blockType == 5) block = Instantiate(log, vec, Quaternion.identity);
            
            line = sr.ReadLine();
        }
        sr.Close();
    }
    public virtual void Save()
    {
        // The writer opens in append mode, so the old file is removed first; otherwise every save
        // would add duplicate lines.
        File.Delete(Application.persistentDataPath + "/" + fileName);
        sw = new StreamWriter(Application.persistentDataPath + "/" + fileName, true);
        for (int a = 0; a < vectors.length; a++)
        {
            sw.WriteLine(vectors[a].ToString());
        }
        sw.Close();
    }

    public virtual void Start()
    {
        blockselected = 1;
        load();
    }

    public virtual void Update()
    {
        // Measures how long the button is held, which decides placing versus removing on release.
        if (timerstart == true)
        {
            timer += Time.deltaTime;
        }

        Debug.DrawRay(transform.position, Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 15)), Color.red);
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {

                temppos = Mathf.RoundToInt(hit.point.x) * Mathf.RoundToInt(hit.point.x) + Mathf.RoundToInt(hit.point.y) * Mathf.RoundToInt(hit.point.y) + Mathf.RoundToInt(hit.point.z) * Mathf.RoundToInt(hit.point.z);

            }
            timerstart = true;
            // Blocks placed by clicking take their index from TL directly, so ChangeName must not
            // advance it.
            PlayerPrefs.SetInt("Loading", 0);
        }
        if (Input.GetMouseButtonUp(0))
        {

            timerstart = false;
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Transform block = null;
                // Only acts when release hits the same rounded point as the press, judged by the
                // sum of squared rounded coordinates.
                if ((Mathf.RoundToInt(hit.point.x) * Mathf.RoundToInt(hit.point.x) + Mathf.RoundToInt(hit.point.y) * Mathf.RoundToInt(hit.point.y) + Mathf.RoundToInt(hit.point.z) * Mathf.RoundToInt(hit.point.z)) == temppos)
                {
                    float newblockposy;
                    float newblockposx;
                    float newblockposz;
                    // The small push along the face normal moves the point off the face so
                    // rounding picks the neighbouring cell, e.g. top face of a block at y 0 gives
                    // 0.5 + 0.01 = 0.51, rounding to 1.
                    newblockposy = Mathf.Round(hit.point.y + hit.normal.y * 0.01f);
                    newblockposx = Mathf.Round(hit.point.x + hit.normal.x * 0.01f);
                    newblockposz = Mathf.Round(hit.point.z + hit.normal.z * 0.01f);

                    // At y -0.5 the block is placed at -0.99, while the saved line stores
                    // RoundToInt(-0.99) = -1; ChangeName moves loaded blocks at -1 back to -0.99.
                    if (hit.point.y == -0.5f)
                    {
                        newblockposy = -0.99f;
                    }

                    // Ignores clicks in the bottom fifth of the screen and hits 14 or more units
                    // away.
                    if ((Input.mousePosition.y / Screen.height) > 0.2f && Vector3.Distance(transform.position, hit.point) < 14)
                    {
                        if (timer > 0.5f && !hit.transform.gameObject.name.Equals("Ground"))
                        {
                            // Swap-remove: with 5 entries, removing "2" copies entry 4 into slot
                            // 2, renames object "4" to "2" and drops the last slot, so names stay
                            // valid indices.
                            vectors[int.Parse(hit.transform.gameObject.name)] = vectors[vectors.length - 1];
                            GameObject.Find((vectors.length - 1).ToString()).name = hit.transform.gameObject.name;
                            vectors.RemoveAt(vectors.length - 1);
                            Destroy(hit.transform.gameObject);
                            timer = 0;
                        }
                        else
                        {
                            timer = 0;
                            // Same field order that load parses.
                            var line = newblockposx.ToString() + "," + Mathf.RoundToInt(newblockposy).ToString() + "," + newblockposz.ToString() + "," + blockselected.ToString();
                            vectors.Push(line);
                            // The new block's ChangeName reads this as its name, the index of the
                            // line just pushed.
                            PlayerPrefs.SetInt("TL", vectors.length - 1);
                            if (blockselected == 1)
                            {
                                block = Instantiate(wood, new Vector3(newblockposx, newblockposy, newblockposz), Quaternion.identity);
                            }
                            else if (blockselected == 2)
                            {
                                block = Instantiate(brick, new Vector3(newblockposx, newblockposy, newblockposz), Quaternion.identity);
                            }
                            else if (blockselected == 3)
                            {
                                block = Instantiate(glass, new Vector3(newblockposx, newblockposy, newblockposz), Quaternion.identity);
                            }
                            else if (blockselected == 4)
                            {
                                block = Instantiate(stone, new Vector3(newblockposx, newblockposy, newblockposz), Quaternion.identity);
                            }
                            else if (blockselected == 5)
                            {
                                block = Instantiate(log, new Vector3(newblockposx, newblockposy, newblockposz), Quaternion.identity);
                            }
                            
                        }
                    }
                }
                // Any release that hits a collider restarts the hold timer.
                timer = 0;
            }
        }
    }

}
