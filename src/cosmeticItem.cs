/*
 * Holds per-item settings for one cosmetic: icon, names, English and Russian descriptions, cost,
 * and an added health value.
 */
using UnityEngine;


public class cosmeticItem : MonoBehaviour {

	public Texture icon;
	public string displayName = "Cool Hat";
	public string prefabName = "coolHat";
	public string description = "A funky hat that will make all of your friends jealous.";
	public string descriptionRU = "Прикольная шляпа";
	public int cost = 5000;

	public int AddHealth = 5;

}
