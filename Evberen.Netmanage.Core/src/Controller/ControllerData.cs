using System;
using System.Globalization;

using Evberen.Netmanage.Core.Communication;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller.Connection;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The values of one controller as received in a response packet, with its life state.
	/// </summary>
	[Serializable]
	public class ControllerData : ICloneable
	{
		/// <summary>
		/// The life state of a controller: alive while it answers, deletable when it has not
		/// answered within the delete timeout.
		/// </summary>
		public enum LifeState
		{
			ALIVE,
			DELETABLE
		}

		private string[] values;

		public ControllerData(int countColumns)
		{
			this.values = new string[countColumns];
			for (int i = 0; i < countColumns; i++)
			{
				this.values[i] = "";
			}
			this.ControllerLifeState = LifeState.ALIVE;
			this.CheckLifeState = true;
		}

		/// <summary>
		/// Gets the values, indexed as ControllerDefinition's offsets.
		/// </summary>
		public string[] Values
		{
			get { return this.values; }
		}

		/// <summary>
		/// Gets the id that identifies the controller: its MAC address, or the key of its connection.
		/// </summary>
		public string ID
		{
			get
			{
				if (this.ConnectionInformation == null)
				{
					return this.GetValue(0);
				}
				return new NetmanageKey(this.ConnectionInformation.ConnectionMode.ToString(CultureInfo.InvariantCulture), this.GetValue(0), this.ConnectionInformation.NodeName).ID;
			}
		}

		public IConnectionInformation ConnectionInformation { get; set; }

		public LifeState ControllerLifeState { get; set; }

		/// <summary>
		/// Gets or sets whether the controller becomes deletable when it doesn't answer.
		/// </summary>
		public bool CheckLifeState { get; set; }

		/// <summary>
		/// Gets or sets the time from which on the controller is deletable unless it answers again.
		/// </summary>
		public DateTime MarkDeletableTime { get; set; }

		/// <summary>
		/// Gets or sets the time the controller became deletable.
		/// </summary>
		public DateTime DeleteTime { get; set; }

		/// <summary>
		/// Reads the values from a received and decoded response packet.
		/// </summary>
		/// <returns>False when the packet is no controller response.</returns>
		/// <exception cref="Evberen.Netmanage.Core.Exceptions.IllegalNetManageProtocolException">The header or its checksum is wrong.</exception>
		public bool Init(NetManageReceiveProtocol protocol, Request request)
		{
			int command = 0;
			short version = 0;
			if (!NetManageReceiveProtocol.CheckHeader(request.Buffer, request.DataLength, ref command, ref version))
			{
				throw NetManageProtocolHeader.NewIllegalNetManageProtocolException();
			}
			if (command != (int)NetManageProtocol.Command.ResponsePublish)
			{
				return false;
			}

			string[] receivedValues = null;
			if (!NetManageReceiveProtocol.GetDataBlockFormatString(request.Buffer, NetManageProtocolHeader.HeaderSize.NetmanageProtocolHeader, request.DataLength, ref receivedValues, this.values.Length))
			{
				return false;
			}
			Array.Copy(receivedValues, this.values, Math.Min(receivedValues.Length, this.values.Length));
			return true;
		}

		/// <summary>
		/// Gets the value at the index, null if there is none.
		/// </summary>
		public string GetValue(int index)
		{
			return index >= 0 && index < this.values.Length ? this.values[index] : null;
		}

		public string[] GetValues()
		{
			return this.values;
		}

		public object Clone()
		{
			ControllerData clone = (ControllerData)this.MemberwiseClone();
			clone.values = (string[])this.values.Clone();
			return clone;
		}
	}
}
