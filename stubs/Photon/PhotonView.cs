// Stand-in for Photon PUN classic's PhotonView, [PunRPC], PhotonMessageInfo and the Photon.MonoBehaviour /
// Photon.PunBehaviour base classes. An RPC for everyone runs at once on this client; others get nothing.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}

	/// <summary>
	/// Only three callbacks are declared here, whereas PUN's PunBehaviour declares many more
	/// (OnConnectedToMaster, OnJoinedLobby and others) as overridable empty methods.
	/// </summary>
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnDisconnectedFromPhoton() { }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

/// <summary>
/// This struct is empty here, whereas PUN's PhotonMessageInfo carries the sender, the timestamp and
/// the PhotonView.
/// </summary>
public struct PhotonMessageInfo
{
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	public int ownerId;

	// Objects not instantiated through PhotonNetwork (owner 0) belong to the master client.
	public bool isMine => ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		// An RPC for others reaches no one here, and one for the master client is dropped unless
		// this client is master; PUN sends such calls over the network.
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
			return;
		object[] args = parameters ?? new object[0];
		string types = string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"));
		bool named = false, ran = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
					continue;
				named = true;
				ParameterInfo[] ps = m.GetParameters();
				bool withInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo);
				if ((ps.Length != args.Length && !withInfo) || Enumerable.Range(0, args.Length).Any(i => args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])))
					continue;
				Invoke(m, mb, withInfo ? args.Append(new PhotonMessageInfo()).ToArray() : args);
				ran = true;
				break;
			}
		if (!named)
			UnityEngine.Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + types);
		else if (!ran)
			UnityEngine.Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
	}

	internal static void Invoke(MethodInfo method, object target, object[] args)
	{
		try
		{
			method.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
