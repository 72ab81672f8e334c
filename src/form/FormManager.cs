using java.util;
using kairo.unity.form;
using kairo.unity.ui;
using global::surface;

namespace form
{
	/// <summary>
	/// The stack of open forms, the top one last. A sync job's thread may push and pop while the
	/// game draws, so every use takes the lock.
	/// </summary>
	public class FormManager
	{
		private static FormManager instance_;

		private readonly Vector<FormBase> forms_ = new Vector<FormBase>();

		public FormManager()
		{
			instance_ = this;
		}

		public static FormManager GetInstance()
		{
			return instance_;
		}

		public int GetFormsNum()
		{
			lock (forms_)
			{
				return forms_.Size();
			}
		}

		public FormBase GetForm(int index)
		{
			lock (forms_)
			{
				return forms_.ElementAt(index);
			}
		}

		public FormBase GetTopForm()
		{
			lock (forms_)
			{
				return (forms_.Size() == 0) ? null : forms_.ElementAt(forms_.Size() - 1);
			}
		}

		/// <summary>
		/// Puts the form on top and runs its Init.
		/// </summary>
		public bool Push(FormBase form)
		{
			lock (forms_)
			{
				forms_.AddElement(form);
				form.Init();
			}
			return true;
		}

		/// <summary>
		/// Removes the form wherever it stands and finishes it; the form that comes on top resumes.
		/// </summary>
		public bool Pop(FormBase form)
		{
			lock (forms_)
			{
				for (int n = forms_.Size() - 1; n >= 0; n--)
				{
					if (forms_.ElementAt(n) == form)
					{
						bool top = n == (forms_.Size() - 1);
						forms_.RemoveElementAt(n);
						form.Finish();
						if (top && (forms_.Size() > 0))
						{
							forms_.ElementAt(forms_.Size() - 1).Resume();
						}
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Draws every form, bottom to top, as this frame's screen; only the top form's touch areas
		/// stay.
		/// </summary>
		public void DrawAllForms()
		{
			GameView view = GameView.GetInstance();
			Graphics g = new Graphics();
			lock (forms_)
			{
				view.ClearTouch();
				for (int n = 0; n < forms_.Size(); n++)
				{
					view.ClearTouch();
					forms_.ElementAt(n).Draw(g);
				}
			}
			view.screen_ = g;
		}
	}
}
