/*
 * Shared login flags and credentials; CheckConnection reports the AMQP client's IsConnected.
 */
using UnityEngine;

public class ConnectionManager : Singleton<ConnectionManager>
{
	public bool IsConnecting = false;
	public string email, password;

	public bool CheckConnection()
	{
		return AMQP.Client.Instance.IsConnected;
	}
}
