using UnityEngine;

// The soldier's cosmetic skins (the skin shop's items).
public class cosmeticMan : MonoBehaviour
{
	public SkinItem[] cosmetics = {};
}
