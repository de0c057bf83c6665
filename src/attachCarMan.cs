/*
 * setAttach looks up an attachment by object or prefab name among the car's AllAwalAttachments,
 * hides and unlists every attachment of the same type, then shows the found one and adds it to
 * AllAttachments.
 */
using UnityEngine;

// Shows the car's equipped attachments (child objects with an attachCarItem), one per type.
public class attachCarMan : MonoBehaviour
{
	public void setAttach(string attachName)
	{
		NetworkCar car = GetComponent<NetworkCar>();
		GameObject found = FindAttach(attachName, car);
		if (!found)
		{
			Debug.Log("No attachment " + attachName + " on " + name);
			return;
		}
		attachCarItem item = found.GetComponent<attachCarItem>();
		// Clearing the type first keeps one shown attachment per type, and setting the same
		// attachment again leaves it listed once.
		deleteAttach(item.type);
		Show(item, true);
		car.AllAttachments.Add(item);
	}

	public void deleteAttach(CarAttachType type)
	{
		NetworkCar car = GetComponent<NetworkCar>();
		foreach (attachCarItem item in car.AllAwalAttachments)
		{
			if (item.type == type)
			{
				Show(item, false);
				car.AllAttachments.Remove(item);
			}
		}
	}

	public GameObject FindAttach(string attachName, NetworkCar car)
	{
		// The first item matching either name wins.
		foreach (attachCarItem item in car.AllAwalAttachments)
			if (item.name == attachName || item.prefabName == attachName) return item.gameObject;
		return null;
	}

	void Show(attachCarItem item, bool on)
	{
		item.gameObject.SetActive(on);
		if (item.AttachGO) item.AttachGO.SetActive(on);
	}
}
