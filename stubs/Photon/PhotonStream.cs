// Stand-in for Photon PUN classic's PhotonStream: the values OnPhotonSerializeView writes or reads, in order.
using System.Collections.Generic;

public class PhotonStream
{
	readonly Queue<object> data;

	public PhotonStream(bool write, object[] incomingData = null)
	{
		isWriting = write;
		data = new Queue<object>(incomingData ?? new object[0]);
	}

	public bool isWriting { get; }

	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
	public object[] ToArray() => data.ToArray();
}
