// Stands in for the game's AMQP client library (namespace AMQP): the connection settings,
// handed on to RabbitMQ.Client's ConnectionFactory by Client.Connect.
using RabbitMQ.Client;

namespace AMQP
{
	public class Settings
	{
		internal string host;
		internal string virtualHost = "/";
		internal int port = 5672;
		internal string username = "guest";
		internal string password = "guest";
		internal IProtocol protocol = Protocols.AMQP_0_9_1;

		public Settings(string host)
		{
			this.host = host;
		}

		public Settings VirtualHost(string value) { virtualHost = value; return this; }
		public Settings Protocol(IProtocol value) { protocol = value; return this; }
		public Settings Port(int value) { port = value; return this; }
		public Settings Username(string value) { username = value; return this; }
		public Settings Password(string value) { password = value; return this; }

		internal ConnectionFactory Factory()
		{
			return new ConnectionFactory
			{
				HostName = host,
				Port = port,
				VirtualHost = virtualHost,
				UserName = username,
				Password = password,
				AutomaticRecoveryEnabled = false,
				RequestedConnectionTimeout = System.TimeSpan.FromSeconds(10),
			};
		}
	}
}
