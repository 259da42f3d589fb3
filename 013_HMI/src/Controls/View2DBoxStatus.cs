/*
 * Wraps a View2DBoxPassFailPrimitive and forwards every status call to it unchanged; only the
 * reset and scalar setters are public.
 */
namespace HMI.Controls
{
	public class View2DBoxStatus
	{
		private View2DBoxPassFailPrimitive primitive;

		public View2DBoxStatus(View2DBoxPassFailPrimitive primitive)
		{
			this.primitive = primitive;
		}

		public void ResetState()
		{
			primitive.ResetState();
		}

		public void SetScalarState(bool value)
		{
			primitive.SetScalarState(value);
		}

		internal void SetArrayState(Garmetra.List list)
		{
			primitive.SetArrayState(list);
		}

		internal void SetColors(System.Drawing.Color pass, System.Drawing.Color fail, System.Drawing.Color unknown)
		{
			primitive.SetStatusColors(pass, fail, unknown);
		}
	}
}
