// Stand-in for the engine framework's forms and touches (kairo.unity.form, kairo.unity.surface):
// the form base the game's forms override, with the soft-key labels kept for the device, and the
// touch options the game's GameView reads.
using kairo.unity.surface;
using kairo.unity.ui;

namespace kairo.unity.form
{
	public class FormBase
	{
		public int result_;

		public string[] softLabel_ = new string[4];

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		public virtual bool Finish()
		{
			return true;
		}

		public virtual bool Resume()
		{
			return true;
		}

		public virtual bool CheckMainWindow()
		{
			return true;
		}

		public virtual int GetTouchValue(int type, int index)
		{
			return -1;
		}

		public virtual void SetTouchValue(int type, int value)
		{
		}

		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return false;
		}

		public void SetSoftLabel(string left, string right, string leftIcon, string rightIcon)
		{
			softLabel_ = new string[] { left, right, leftIcon, rightIcon };
		}
	}
}

namespace kairo.unity.surface
{
	/// <summary>
	/// How far a touch area reaches past its rectangle, on each side.
	/// </summary>
	public class TouchOption
	{
		public int left_;
		public int right_;
		public int top_;
		public int bottom_;

		public static TouchOption Create()
		{
			return new TouchOption();
		}

		public static TouchOption Create(int flags)
		{
			return new TouchOption();
		}

		public TouchOption Margin(int left, int right, int top, int bottom)
		{
			left_ = left;
			right_ = right;
			top_ = top;
			bottom_ = bottom;
			return this;
		}
	}

	public class TouchComponent
	{
	}

	public class TouchEvent
	{
		public TouchComponent component;
	}
}
