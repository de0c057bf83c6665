/*
 * Shows one add-on weapon object out of a fixed set, selected by name through a Photon RPC, and
 * looks up attachment objects and skins by name across the room manager's gun list.
 */
using UnityEngine;

public class wepAddMan : MonoBehaviour
{
 public GameObject[] AddWeapS = null;
 public string myItem = "None";
[PunRPC]
 public void setAddWep(string objName) { 
    foreach (GameObject obj in AddWeapS)
    {
        if (obj.name == objName)
        {
            obj.SetActive(true);
            myItem = objName;
        }
        else
        {

            obj.SetActive(false);
        }
    }
   }

/// <summary>
/// Searches gun by gun, checking sights before barrels, so a name shared by both returns the sight;
/// null without a room manager or match.
/// </summary>
public GameObject FindAddWeap(string name)
    {
        if (roomManager.Instance)
        {
            for (int a = 0; a <= roomManager.Instance.guns.Length - 1; a++)
            {
                for (int b = 0; b < roomManager.Instance.guns[a].sightAttachments.Length; b ++)
                {
                    if (roomManager.Instance.guns[a].sightAttachments[b].name == name)
                    {
                        return roomManager.Instance.guns[a].sightAttachments[b];
                    }
                }
                for (int c = 0; c < roomManager.Instance.guns[a].barrelAttachments.Length; c++)
                {
                    if (roomManager.Instance.guns[a].barrelAttachments[c].name == name)
                    {
                        return roomManager.Instance.guns[a].barrelAttachments[c];
                    }
                }
            }
        }
        return null;
    }

        /// <summary>
        /// Returns the first skin with this name in gun order, or null when nothing matches.
        /// </summary>
        public skinItem FindWeapSkin(string name)
    {
        if (roomManager.Instance)
        {
            for (int a = 0; a <= roomManager.Instance.guns.Length - 1; a++)
            {
                for (int b = 0; b < roomManager.Instance.guns[a].customSkins.Length; b++)
                {
                    if (roomManager.Instance.guns[a].customSkins[b].name == name)
                    {
                        return roomManager.Instance.guns[a].customSkins[b];
                    }
                }
            }
        }
        return null;
    }
}
