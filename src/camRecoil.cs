using UnityEngine;

// Camera recoil of a weapon (set in CarWep's inspector).
public class camRecoil : MonoBehaviour
{
}
