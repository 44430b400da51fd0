// Stand-in for the native communication parameters dialog of the PD-ALI gateway (see Module.cs): a
// plain form that takes a TCP/IP address or a COM port and makes it the current device.
using System;
using System.Drawing;
using System.Windows.Forms;

public static unsafe class GatewayDialog
{
	public static bool Show(CCommunicationParameters* pcp, IntPtr parent)
	{
		DialogParameters* dp = pcp->dialog;
		DeviceDescription* current = (DeviceDescription*)dp->pddCurrent;
		using (Form form = new Form())
		{
			TextBox target = new TextBox();
			target.Text = current != null ? Module.CopyUmmanagedToManagedString(current->instanceName) : "";
			target.SetBounds(10, 30, 260, 20);
			Label label = new Label();
			label.Text = "Controller (IP address or COM1..COM8):";
			label.SetBounds(10, 8, 260, 20);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(110, 60, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(195, 60, 75, 23);
			form.Text = "Communication parameters";
			form.ClientSize = new Size(280, 95);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.Controls.AddRange(new Control[] { label, target, ok, cancel });
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			if (form.ShowDialog(Control.FromHandle(parent)) != DialogResult.OK || target.Text.Trim() == "")
				return false;

			string text = target.Text.Trim();
			int port = 0;
			bool serial = text.StartsWith("COM", StringComparison.OrdinalIgnoreCase) && int.TryParse(text.Substring(3), out port);
			byte[] guid = (serial ? Module.SerialDevice : Module.TcpIpDevice).ToByteArray();
			DeviceDescription* device;
			fixed (byte* g = guid)
				device = pcp->allDevices->Get(pcp->allDevices->Find((_GUID*)g, null, null, null));
			if (device == null)
				return false;
			Parameter* parameter = device->GetParameterById(serial ? 1000 : 1001, 0)->parameter;
			sbyte* value = Module.NewString(text);
			if (serial)
				parameter->sdw = port - 1;
			else
				Module.Parameter_SetStringValue(parameter, value);
			device->SetInstanceName(value);
			Module.delete(value);
			DeviceTable* user = (DeviceTable*)dp->pdtUser;
			user->count = 0;
			user->Add(device);
			dp->pddCurrent = (int)device;
			return true;
		}
	}
}
