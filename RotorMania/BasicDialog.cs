namespace RotorMania
{
	/// <summary>
	/// A dialog that only shows its background, and closes on any action
	/// </summary>
	public sealed class BasicDialog : Dialog
	{
		public BasicDialog(Microsoft.Xna.Framework.GraphicsDeviceManager graphics, string background)
			: base(graphics, background)
		{
		}

		protected override void HandlePCInputs()
		{
		}

		protected override void HandleXBoxInputs()
		{
		}
	}
}
