/*
 * Shows a Tapjoy form in one of three modes chosen by the constructor argument: collecting a
 * ticket balance, opening the offer wall, or playing a movie. The static entry points
 * AcquireBalance, ShowOfferwall and ShowMovie scan the form stack and push a new form only if no
 * form of that mode is already on it. Init starts the mode's work, Update advances it each tick
 * and pops the form when it is done, and Draw renders either the animated reward panel or a
 * connecting indicator. In collect mode Init loads the static resBilling_ resource, which Finish
 * disposes and clears.
 */
using form;
using game.shop;
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.native;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using surface;
using system.tapjoy;
using system.tapjoy.ui;

namespace system.form
{
	public class TapjoyForm : MyFormBase
	{
		public new const int FORMID_TAPJOY = 907;
		public const int TYPE_GET_TAP_JOY = 0;
		public const int TYPE_OFFERWALL = 1;
		public const int TYPE_SHOWMOVIE = 2;
		/// <summary>
		/// Mode selector compared against the TYPE_ constants in Init, Draw, Update and the static
		/// entry points.
		/// </summary>
		public int type_;
		private MyTapjoy tapjoy_;
		/// <summary>
		/// Balance read once in Init; Draw shows this value, and Update credits and deducts the
		/// same value, so a change during display is not picked up.
		/// </summary>
		private int balance_;
		internal static ResourceManager resBilling_;
		private const int MAKET_ITEM_GET_END_FRAME = 25;
		/// <summary>
		/// Tick counter for the collect-mode animation; Update increments it and Draw reads it for
		/// sprite frames and reveal timing.
		/// </summary>
		private int frame_;

		public TapjoyForm(int type) : base(FORMID_TAPJOY)
		{
			type_ = type;
		}

		private static readonly int[][] configData_ = new int[][]{new int[2], new int[2], new int[2]};

		internal static int RESBILLING_OWNER_L = 0;

		internal static int RESBILLING_OWNER_R = 1;

		internal static int RESBILLING_TICKET = 2;

		internal static int RESBILLING_TALK_ASSIST00R = 3;

		internal static int RESBILLING_TALK_ASSIST01R = 4;

		internal static int RESBILLING_FOUNDATION = 5;

		internal static int RESBILLING_JUMP_ASSIST00 = 6;

		internal static int RESBILLING_JUMP_ASSIST01 = 7;

		internal static int RESBILLING_GET = 8;

		internal static int RESBILLING_EFFECT00 = 9;

		public override string ToString()
		{
			return "TapjoyForm";
		}

		public override bool Init()
		{
			base.Init();
			tapjoy_ = MyTapjoy.GetInstance();
			if (type_ == TYPE_GET_TAP_JOY)
			{
				balance_ = tapjoy_.GetBalance();
				// With nothing to collect, the form pops itself at once instead of showing an
				// empty reward.
				if (balance_ <= 0)
				{
					return base.Pop();
				}
				resBilling_ = new ResourceManager(null, null, null, null, null, null, null).SetRecordNameBits(0);
				resBilling_.Load(Storage.Read(3, false, "billing.dat"), 3);
			}
			else
			{
				if (type_ == TYPE_OFFERWALL)
				{
					tapjoy_.ShowOffers();
				}
				else
				{
					if (type_ == TYPE_SHOWMOVIE)
					{
						tapjoy_.ShowMovie();
					}
				}
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// Centers a 240x240 design area in the game view, shifted 13 pixels down; with a
			// 320x400 view the origin is (40, 93).
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2 + 13);
			// The finally block restores the origin, so an exception while drawing does not leave
			// other forms drawn with this offset.
			try
			{
				if (type_ == TYPE_GET_TAP_JOY)
				{
					int h = 140;
					int messageH = 36;
					g.SetRenderMode(1, 192, 63);
					int[] head = AppData.FillRect3(g, -3, (240 - h) / 2, view_.GetGameWidth() + 6, h, Graphics.GetColorOfRGB(115, 165, 195), AppData.COLOR_WHITE, Graphics.GetColorOfRGB(230, 100, 171));
					g.SetRenderMode(0, 0xFF, 0);
					int[] disp = AppData.FillRect(g, 0, head[1] + 96, view_.GetGameWidth(), messageH, AppData.COLOR_WHITE);
					int bannerH = 59;
					int bannerW = 160;
					// A 160x59 frame centered horizontally in the band; the clip that follows
					// keeps the background sprite inside it.
					int[] bannerRect = AppData.DrawRect(g, head[0] + (head[2] - bannerW) / 2, head[1] + 30, bannerW - 1, bannerH - 1, Graphics.GetColorOfRGB(0xFF, 209, 25));
					g.ClipRect(bannerRect[0] + 1, bannerRect[1] + 1, bannerRect[2] - 1, bannerRect[3] - 1, true);
					apdat_.resBG_.seb[8].DrawFrame(g, head[0] + (head[2] - 240) / 2 + 10, head[1] - 33, apdat_.resBG_.img, 0, -1);
					g.PopClip();
					apdat_.DrawSebScale2(g, head[0] + head[2] / 2 - 48, head[1] + 84, apdat_.resCom_.seb[65], 0, 100, null, null);
					apdat_.DrawSebScale2(g, head[0] + head[2] / 2 + 48, head[1] + 84, apdat_.resCom_.seb[65], 1, 100, null, null);
					apdat_.DrawNumTicketImage(g, 20, string.Empty, balance_, string.Empty, head[0] + head[2] / 2, head[1] + 50, 0, 2);
					g.SetColor(AppData.COLOR_WHITE);
					g.PushFont(10);
					g.DrawString("报告", head[0] + head[2] / 2, head[1] + 18, 2);
					g.PopFont();
					// Each looping sprite takes frame_ modulo its frame count; the offsets 3 and 6
					// below put the sparkles out of step.
					int frame = frame_ % apdat_.resCom_.seb[111].GetMaxFrame();
					apdat_.resCom_.seb[111].DrawFrame(g, head[0] + head[2] / 2, head[1] - 8, apdat_.resCom_.img, frame, -1);
					frame = frame_ % apdat_.resCom_.seb[167].GetMaxFrame();
					apdat_.resCom_.seb[167].DrawFrame(g, bannerRect[0] - 22, bannerRect[1] - 8, apdat_.resCom_.img, frame, -1);
					frame = (frame_ + 3) % apdat_.resCom_.seb[167].GetMaxFrame();
					apdat_.resCom_.seb[167].DrawFrame(g, bannerRect[0] - 10, bannerRect[1] + bannerRect[3] + 4, apdat_.resCom_.img, frame, -1);
					frame = (frame_ + 6) % apdat_.resCom_.seb[167].GetMaxFrame();
					apdat_.resCom_.seb[167].DrawFrame(g, bannerRect[0] + bannerRect[2] + 12, bannerRect[1] - 16, apdat_.resCom_.img, frame, -1);
					frame = (frame_ + 6) % apdat_.resCom_.seb[167].GetMaxFrame();
					apdat_.resCom_.seb[167].DrawFrame(g, bannerRect[0] + bannerRect[2] + 22, bannerRect[1] + bannerRect[3] - 4, apdat_.resCom_.img, frame, -1);
					// This sprite starts at tick 10 and stops drawing after its last frame instead
					// of looping.
					if (frame_ >= 10)
					{
						int b_frame = frame_ - 10;
						if (b_frame < apdat_.resCom_.seb[59].GetMaxFrame())
						{
							apdat_.resCom_.seb[59].DrawFrame(g, head[0] + head[2] / 2, head[1] + 55, apdat_.resCom_.img, b_frame, -1);
						}
					}
					if (frame_ >= 10)
					{
						// The clip height grows one pixel per tick from tick 10, revealing the
						// message from the top until it reaches messageH; with messageH 36 the
						// text is fully visible from tick 46.
						int length = frame_ - 10;
						if (length >= disp[3])
						{
							length = disp[3];
						}
						g.ClipRect(disp[0], disp[1], disp[2], length, true);
						string message = StringUtil.Replace("得到了<co=25,85,255><0></co>张券！！", JString.ValueOf(balance_));
						g.PushFont(10);
						TextLayout.Draw(g, message, disp[0], disp[1], disp[2], disp[3], AppData.COLOR_BLACK, 0, 34);
						g.PopFont();
						g.PopClip();
					}
					// The prompt sprite appears from tick 40.
					if (frame_ >= MAKET_ITEM_GET_END_FRAME + 15)
					{
						apdat_.resCom_.seb[8].Draw(g, disp[0] + disp[2] - 5, disp[1] + disp[3] - 5, apdat_.resCom_.img, -1);
					}
					GameView.AddTouch(2);
				}
				else
				{
					if (type_ == TYPE_OFFERWALL)
					{
						ConnectForm.DrawConnect(g);
					}
					else
					{
						if (type_ == TYPE_SHOWMOVIE)
						{
							ConnectForm.DrawConnect(g);
						}
					}
				}
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}

		public override bool Update()
		{
			base.Update();
			if (type_ == TYPE_GET_TAP_JOY)
			{
				formMan_.DrawAllForms();
				if (frame_ == 0)
				{
					// The sound plays only on the form's first tick, because frame_ is 0 only
					// before the first increment.
					apdat_.PlaySe(26);
				}
				// The modulo wraps the counter to 0 at int.MaxValue rather than letting it
				// overflow.
				frame_ = (frame_ + 1) % System.Int32.MaxValue;
				apdat_.resCom_.seb[8].Frame();
				if (canvas_.CheckKeyPulse(GameView.KEY_DECIDE))
				{
					// A decide press before tick 60 only skips ahead: frame_ jumps to 60, which
					// completes the reveal (60 - 10 exceeds 36) and shows the prompt, and the next
					// press collects.
					if (frame_ < 60)
					{
						frame_ = 60;
					}
					else
					{
						// The reward is credited and saved before the balance is reduced by the
						// same amount, and then the form closes.
						apdat_.AddMedal(balance_, 0);
						KairoService.GetInstance().SaveAll();
						tapjoy_.SubBalance(balance_);
						return base.Pop();
					}
				}
			}
			else
			{
				if (type_ == TYPE_OFFERWALL)
				{
					// The form stays open with the connecting indicator until the state becomes
					// Failed or PostReq; any other state keeps polling.
					Tapjoy.OfferState state = tapjoy_.GetOfferState();
					if (state == Tapjoy.OfferState.Failed)
					{
						// Pops this form first so that the failure dialog takes its place on the
						// stack.
						base.Pop();
						return base.Push(SubForm.MakeDialog(LT("通信失败")));
					}
					if (state == Tapjoy.OfferState.PostReq)
					{
						return base.Pop();
					}
				}
				else
				{
					if (type_ == TYPE_SHOWMOVIE)
					{
						Tapjoy.OfferState state = tapjoy_.GetOfferState();
						if (state == Tapjoy.OfferState.Failed)
						{
							base.Pop();
							return base.Push(SubForm.MakeDialog(LT("通信失败")));
						}
						if (state == Tapjoy.OfferState.PostReq)
						{
							return base.Pop();
						}
					}
				}
			}
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			// The null check covers modes whose Init never loaded the resource, and collect forms
			// that popped before loading it.
			if (resBilling_ != null)
			{
				resBilling_.Dispose();
			}
			resBilling_ = null;
			return true;
		}

		public static bool AcquireBalance()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();
			// Returns false without pushing when there is nothing to collect or a collect form is
			// already on the stack; true means a new form was pushed.
			if (tapjoy.GetBalance() <= 0)
			{
				return false;
			}
			FormManager formman = FormManager.GetInstance();
			for (int n = 0; n < formman.GetFormsNum(); n++)
			{
				FormBase form = formman.GetForm(n);
				if (form is TapjoyForm)
				{
					if (((TapjoyForm)form).type_ == TYPE_GET_TAP_JOY)
					{
						return false;
					}
				}
			}
			formman.Push(new TapjoyForm(TYPE_GET_TAP_JOY));
			return true;
		}

		public static void ShowOfferwall()
		{
			FormManager formman = FormManager.GetInstance();
			for (int n = 0; n < formman.GetFormsNum(); n++)
			{
				FormBase form = formman.GetForm(n);
				if (form is TapjoyForm)
				{
					if (((TapjoyForm)form).type_ == TYPE_OFFERWALL)
					{
						return;
					}
				}
			}
			// When tracking restriction is reported, an explanatory dialog is pushed instead of
			// the form.
			if (KairoPlugin.IsTapjoyRestriction())
			{
				formman.Push(SubForm.MakeDialog(KairoText.LT("如果想使用Tapjoy的功能，\n请解除追踪型广告限制，重新启动游戏\n设定游戏 > 隐私 > 广告 > 追踪型广告限制")));
			}
			else
			{
				formman.Push(new TapjoyForm(TYPE_OFFERWALL));
			}
		}

		public static void ShowMovie()
		{
			// Uses the same duplicate check and restriction check as ShowOfferwall, for movie
			// mode.
			FormManager formman = FormManager.GetInstance();
			for (int n = 0; n < formman.GetFormsNum(); n++)
			{
				FormBase form = formman.GetForm(n);
				if (form is TapjoyForm)
				{
					if (((TapjoyForm)form).type_ == TYPE_SHOWMOVIE)
					{
						return;
					}
				}
			}
			if (KairoPlugin.IsTapjoyRestriction())
			{
				formman.Push(SubForm.MakeDialog(KairoText.LT("如果想使用Tapjoy的功能，\n请解除追踪型广告限制，重新启动游戏\n设定游戏 > 隐私 > 广告 > 追踪型广告限制")));
			}
			else
			{
				formman.Push(new TapjoyForm(TYPE_SHOWMOVIE));
			}
		}

		public override bool CheckMainWindow()
		{
			return false;
		}
	}
}
