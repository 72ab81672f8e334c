/*
 * Runs a single form class whose type_ selects one of eighteen friend screens: name entry, rename,
 * the paged friend list, ID search, confirmations for applying, approving and refusing, error and
 * help dialogs, four bonus animations, and two network-sync steps with no screen of their own.
 * Init sets up state for the chosen type, and for the list and sync types it starts a JThread
 * whose finally block clears th_. Update and _update watch th_: while the job runs they only
 * redraw, and once it ends the sync forms pop themselves. Draw centres a 240×240 area and
 * dispatches on type_ in _draw, which registers touch regions whose high 16 bits GetTouchValue and
 * SetTouchValue decode into select_ and select2_. Static helpers draw framed boxes, gradients,
 * bands and sprite-digit numbers, and DrawRandomFriend reuses them outside any instance.
 */
namespace system.form
{
    using global::form;
    using game;
    using java.lang;
    using java.util;
    using kairo.common.cfg;
    using kairo.unity.form;
    using kairo.unity.graph;
    using kairo.unity.io;
    using kairo.unity.surface;
    using kairo.unity.system;
    using kairo.unity.ui;
    using kairo.unity.util;
    using main;
    using global::surface;
    using System;
    using system.friend;
    using system.friend.ui;

    public class FriendForm : MyFormBase
    {
        /// <summary>
        /// Form id passed to the base class by both constructors, so every screen type shares one
        /// id and is told apart only by type_.
        /// </summary>
        public const int FORMID_FRIEND = 0x385;

        /// <summary>
        /// Screen kinds stored in type_. Each value indexes a row of softLabels_ and selects a
        /// branch in Init and in _draw, so a new kind needs an entry in both places.
        /// </summary>
        public const int TYPE_INPUT_NAME = 0;
        public const int TYPE_RENAME = 1;
        public const int TYPE_FRIEND_LIST = 2;
        public const int TYPE_SEARCH = 3;
        public const int TYPE_APPLY = 4;
        public const int TYPE_APPLY_CONFIRM = 5;
        public const int TYPE_APPROVE = 6;
        public const int TYPE_APPROVE2 = 7;
        public const int TYPE_REFUSE = 8;
        public const int TYPE_REFUSE2 = 9;
        public const int TYPE_ERROR_MSG = 10;
        public const int TYPE_ABOUT_FRIEND = 11;
        public const int TYPE_PLAY_BONUS1 = 12;
        public const int TYPE_PLAY_BONUS2 = 13;
        public const int TYPE_NEW_FRIEND_BONUS1 = 14;
        public const int TYPE_NEW_FRIEND_BONUS2 = 15;
        public const int TYPE_RESIST_MY_GAMEDATA = 0x10;
        public const int TYPE_UPDATE_RANDOM_FRIEND_LIST = 0x11;

        /// <summary>
        /// One row per screen type, indexed by type_, holding the left and right indexes into
        /// AppData.softLabels_. The 18 rows cover types 0 through 0x11, and the new int[2] rows
        /// give index 0 on both sides. A row is applied only when no background thread is running;
        /// otherwise both sides stay at index 0.
        /// </summary>
        private static readonly int[][] softLabels_ = new int[][] { new int[] { 0, 3 }, new int[] { 0, 3 }, new int[] { 0x1a, 3 }, new int[] { 0, 3 }, new int[] { 0, 3 }, new int[] { 0, 3 }, new int[] { 0, 3 }, new int[2], new int[] { 0, 3 }, new int[] { 0, 3 }, new int[] { 0, 3 }, new int[] { 0, 3 }, new int[2], new int[2], new int[2], new int[2], new int[2], new int[2] };

        /// <summary>
        /// Packed colours built once through Graphics.GetColorOfRGB and shared by the per-type
        /// drawing code and the static helpers. COLOR_AQUA draws the headline on the approval and
        /// bonus report screens.
        /// </summary>
        public static int COLOR_WHITE = Graphics.GetColorOfRGB(0xff, 0xff, 0xff);

        public static int COLOR_BLACK = Graphics.GetColorOfRGB(0, 0, 0);

        public static int COLOR_RED = Graphics.GetColorOfRGB(0xff, 0, 0);

        public static int COLOR_GREEN = Graphics.GetColorOfRGB(0, 0xff, 0);

        public static int COLOR_BLUE = Graphics.GetColorOfRGB(0, 0, 0xff);

        public static int COLOR_AQUA = Graphics.GetColorOfRGB(0, 0x80, 0xff);

        /// <summary>
        /// Sprite-set indexes into resFriend_.seb. NUM_TICKET is the set DrawNumImage reads one
        /// frame per digit, and TICKET and GET flank that number on the bonus screens.
        /// </summary>
        public const int RESFRIEND_SEB_TRIAL = 0;
        public const int RESFRIEND_SEB_STUDENT = 1;
        public const int RESFRIEND_SEB_OBJ01 = 2;
        public const int RESFRIEND_SEB_EXCLAMATION_MARK00 = 3;
        public const int RESFRIEND_SEB_EFFECT00 = 4;
        public const int RESFRIEND_SEB_FOUNDATION = 5;
        public const int RESFRIEND_SEB_JUMP_ASSIST00 = 6;
        public const int RESFRIEND_SEB_JUMP_ASSIST01 = 7;
        public const int RESFRIEND_SEB_TALK_ASSIST00D = 8;
        public const int RESFRIEND_SEB_TALK_ASSIST00R = 9;
        public const int RESFRIEND_SEB_TALK_ASSIST01D = 10;
        public const int RESFRIEND_SEB_TALK_ASSIST01R = 11;
        public const int RESFRIEND_SEB_CLAP_ASSIST00D = 12;
        public const int RESFRIEND_SEB_CLAP_ASSIST00R = 13;
        public const int RESFRIEND_SEB_CLAP_ASSIST01D = 14;
        public const int RESFRIEND_SEB_CLAP_ASSIST01R = 15;
        public const int RESFRIEND_SEB_TICKET = 0x10;
        public const int RESFRIEND_SEB_NUM_TICKET = 0x11;
        public const int RESFRIEND_SEB_GET = 0x12;

        /// <summary>
        /// Frame from which the two strip-style bonus screens show their buttons and APPROVE2 shows
        /// its close marker. It equals bodyStart 16 plus bodyFrames 8, so the buttons appear on the
        /// same frame the characters switch from talking to clapping.
        /// </summary>
        private const int PLAY_BONUS_END_FRAME = 0x18;

        /// <summary>
        /// Frame from which the two report-style bonus screens show their close marker. This comes
        /// after the 30-frame start delay and the 16-frame effect.
        /// </summary>
        private const int PLAY_BONUS2_END_FRAME = 0x32;

        /// <summary>
        /// Rows per friend-list page. It also decides where the apply entry goes: when FRIEND_MAX
        /// is at most 5 it takes the last slot, otherwise it takes slot 0.
        /// </summary>
        private const int FRIEND_LIST_MAX = 5;

        /// <summary>
        /// Sprite resource loaded from friend.dat and shared by every instance and by
        /// DrawRandomFriend. LoadResource fills it lazily and leaves it null when loading fails.
        /// </summary>
        public static ResourceManager resFriend_;
        /// <summary>
        /// Screen kind. It is read on every Init, Update and draw, and it is the only thing that
        /// tells the screens apart.
        /// </summary>
        public int type_;

        /// <summary>
        /// Frames since this form began updating. It wraps to 0 instead of overflowing and drives
        /// every animation timeline in _draw.
        /// </summary>
        private int frame_;

        /// <summary>
        /// Cursor position. On the friend list it is a row 0–4, with 5 meaning the footer buttons;
        /// on dialogs it is 0 or 1 for the two buttons. SetTouchValue writes it.
        /// </summary>
        private int select_;

        /// <summary>
        /// Which footer button, 0 or 1, is highlighted while select_ is 5 on the friend list. It is
        /// also the value behind the 0x3e80000 touch group.
        /// </summary>
        private int select2_;

        /// <summary>
        /// Zero-based friend-list page. The first slot index shown is page_ times FRIEND_LIST_MAX.
        /// </summary>
        private int page_;

        /// <summary>
        /// Ticket count shown by the PLAY_BONUS2 report, both as sprite digits and inside its
        /// message text.
        /// </summary>
        private int value1_;

        /// <summary>
        /// Second wrapping counter. It loops the help-screen sprites and is passed to
        /// apdat_.DrawCommand for the button animation.
        /// </summary>
        private int loopCounter_;

        private FriendForm next_;
        private string text_;
        private string text2_;

        /// <summary>
        /// Prebuilt text layout read only by the ERROR_MSG and ABOUT_FRIEND screens. Other types
        /// leave it null.
        /// </summary>
        private TextLayout textLay_;

        /// <summary>
        /// Friend state taken from FriendData.GetInstance in Init. The list, bonus and error-dialog
        /// paths read it, so they need Init to have run first.
        /// </summary>
        private FriendData friendData_;

        /// <summary>
        /// Friend shown by the apply, approve, refuse and new-friend report screens. Whoever
        /// creates those forms must set it before the first draw, because _draw reads its fields
        /// directly.
        /// </summary>
        public Friend friend_;

        /// <summary>
        /// Background network job. A non-null value means work is in progress. The thread's finally
        /// block sets it to null, and Update, _update, _draw and Init read that change to leave the
        /// waiting state.
        /// </summary>
        private JThread th_;

        /// <summary>
        /// One shared array that every DrawRandomFriend call fills and returns. Each call
        /// overwrites the previous result.
        /// </summary>
        private static int[] drawRandomFriend_result = new int[4];

        /// <summary>
        /// Leaves type_ at 0, which is TYPE_INPUT_NAME, unless the caller assigns it afterwards as
        /// MakeErrorMsgForm does.
        /// </summary>
        public FriendForm()
            : base(FORMID_FRIEND)
        {
        }

        /// <summary>
        /// Typed constructor, used for example by Init to push the help screen. Everything else is
        /// prepared later in Init.
        /// </summary>
        public FriendForm(int type)
            : base(FORMID_FRIEND)
        {
            this.type_ = type;
            this.select_ = 0;
        }

        public override string ToString()
        {
            return "FriendForm:" + this.type_;
        }

        /// <summary>
        /// Builds a TYPE_ERROR_MSG form by setting fields directly. msg is laid out in a 140×44
        /// black text layout drawn inside the box, and msg_sub becomes text_, drawn as a grey line
        /// underneath. MakeErrorDialog uses this when its message splits into two parts.
        /// </summary>
        public static FriendForm MakeErrorMsgForm(string msg, string msg_sub)
        {
            FriendForm frm = new FriendForm();
            frm.type_ = TYPE_ERROR_MSG;
            frm.textLay_ = new TextLayout();
            frm.textLay_.SetSize(140f, 44f);
            frm.textLay_.SetColor(COLOR_BLACK);
            frm.textLay_.SetAnchor(34);
            frm.textLay_.SetLineSpace(4);
            frm.textLay_.SetText(msg);
            frm.textLay_.Flush();
            frm.text_ = msg_sub;
            return frm;
        }

        /// <summary>
        /// Loads friend.dat at most once. If the resource is already loaded it returns at once. Any
        /// exception during creation or loading resets the field to null, so a later call tries
        /// again.
        /// </summary>
        internal static void LoadResource()
        {
            if (resFriend_ != null)
            {
                return;
            }
            try
            {
                resFriend_ = new ResourceManager(null, null, null, null, null, null, null).SetRecordNameBits(0);
                resFriend_.Load(Storage.Read(3, false, "friend.dat"), 3);
            }
            catch (Exception)
            {
                resFriend_ = null;
            }
        }

        /// <summary>
        /// Prepares state for the type, then picks soft labels. Labels start at index 0 on both
        /// sides; after the branches, a running th_ keeps them at 0, otherwise the type's
        /// softLabels_ row is applied. The thread-starting types return before their work is done,
        /// and completion shows up only as th_ turning null.
        /// </summary>
        public override bool Init()
        {
            base.Init();
            friendData_ = FriendData.GetInstance();
            this.SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[0], null, null);
            LoadResource();
            // Both label indexes are read before the branches, so an out-of-range type_ throws
            // here before any thread is started.
            int soft_label_left = softLabels_[this.type_][0];
            int soft_label_right = softLabels_[this.type_][1];
            if (this.type_ == TYPE_INPUT_NAME)
            {
                // An empty text_ makes _draw show the placeholder prompt in the input field.
                this.text_ = string.Empty;
            }
            else if (this.type_ == TYPE_RENAME)
            {
                // Prefills the rename field with the first saved string in MyFriend's save data.
                this.text_ = SecureString.ToString(MyFriend.GetInstance().friSave_.strs[0]);
            }
            else if (this.type_ == TYPE_FRIEND_LIST)
            {
                // Runs off the UI thread. It saves, re-registers only when the minutes in
                // friSave_.ints[1] differ from previousUpdateMinute_, then refreshes the friend
                // list. previousUpdateMinute_ is copied only after CgiRegistFriend returns, so a
                // failed registration is tried again on the next visit.
                this.th_ = new JThread(() =>
                {
                    try
                    {
                        KairoBase kairoBase = KairoBase.GetInstance();
                        kairoBase.Save();
                        if (this.friendData_.previousUpdateMinute_.Get() != this.friendData_.friSave_.ints[1].Get())
                        {
                            this.friendData_.CgiRegistFriend(null, this.friendData_.friSave_.ints[1].Get());
                            this.friendData_.previousUpdateMinute_ = new SecureInt(this.friendData_.friSave_.ints[1]);
                        }
                        this.friendData_.RefreshFriendList();
                    }
                    catch (Exception e)
                    {
                        if (Config.PRINT)
                        {
                            Log.Info(e);
                        }
                        // On any failure an error dialog is pushed and this form popped. The
                        // finally block still clears th_, so the redraw-only waiting loop ends.
                        base.Push(this.MakeErrorDialog());
                        base.Pop();
                    }
                    finally
                    {
                        this.th_ = null;
                    }
                });
                th_.Start();
                // First visit only: when BitUtil.Check with 1 fails on friSave_.ints[0], that flag
                // is turned on and the help screen is pushed on top while the list thread is still
                // running.
                if (!BitUtil.Check(this.friendData_.friSave_.ints[0].Get(), 1))
                {
                    this.friendData_.friSave_.ints[0] = new SecureInt(BitUtil.On(this.friendData_.friSave_.ints[0].Get(), 1));
                    base.Push(new FriendForm(TYPE_ABOUT_FRIEND));
                }
            }
            else if (this.type_ == TYPE_SEARCH)
            {
                this.text_ = string.Empty;
            }
            else if (this.type_ == TYPE_ABOUT_FRIEND)
            {
                // Help text whose <0> token becomes FRIEND_MAX. It is laid out once in a 204×128
                // box, so _draw only has to blit it.
                string dialog = KairoText.LT("最多可以将全国的玩家<br>登录为<0>个<br>好友。<br>你能够根据好友的游戏时间<br>得到相应的奖励。<br>要到好友的ID，<br>提出申请吧。");
                this.textLay_ = new TextLayout();
                this.textLay_.SetSize(204f, 128f);
                this.textLay_.SetColor(COLOR_BLACK);
                this.textLay_.SetAnchor(34);
                this.textLay_.SetLineSpace(4);
                this.textLay_.SetText(StringUtil.Replace(dialog, JString.ValueOf(this.friendData_.FRIEND_MAX)));
                this.textLay_.Flush();
            }
            else if (this.type_ == TYPE_RESIST_MY_GAMEDATA)
            {
                // Sync job whose network steps run in order: register, upload the leader's record,
                // send flagged friend changes, clean the local list, merge server entries, then
                // fetch data for the listed humans. An uncaught exception skips every remaining
                // step and shows the error dialog. On success result_ becomes 1, and _update pops
                // the form once th_ is null.
                this.th_ = new JThread(() =>
                {
                    try
                    {
                        KairoBase kairoBase = KairoBase.GetInstance();
                        if (this.friendData_.CheckRegistFriend())
                        {
                            // A failure in registration alone is logged under Config.PRINT and
                            // swallowed, so the upload and the rest of the sync still run.
                            try
                            {
                                this.friendData_.CgiRegistFriend(SecureString.ToString(this.friendData_.friSave_.strs[0]), this.friendData_.friSave_.ints[1].Get());
                            }
                            catch (Exception e1)
                            {
                                if (Config.PRINT)
                                {
                                    Log.Info(e1);
                                }
                            }
                        }
                        Human leader = apdat_.GetLeader();
                        if (leader != null)
                        {
                            // The record is built and sent only when a leader exists. Without a
                            // leader, no game data is uploaded and the job goes on to the friend
                            // steps.
                            GameDataRecord record = new GameDataRecord(0, true);
                            record.Add("rank", apdat_.GetRank());
                            record.Add("chara", leader.characterIndex_);
                            record.Add("level", leader.GetLevel());
                            record.Add("skill", leader.GetSkill().attackId_);
                            // Joins the ids of equipped abilities with &, adding the separator
                            // only once equip is non-empty. Ids 3 and 7 give 3&7, and no equipment
                            // gives an empty string.
                            string equip = string.Empty;
                            Vector<Nouryoku> nouryokuList = leader.GetEquipNouryokuList(true);
                            for (int i = 0; i < nouryokuList.Size(); i++)
                            {
                                Nouryoku nouryoku = nouryokuList.ElementAt(i);
                                if (StringEx.Length(equip) > 0)
                                {
                                    equip = equip + "&";
                                }
                                equip = equip + nouryoku.GetData().id_;
                            }
                            record.Add("s0", equip);
                            record.Add("login_day_count", apdat_.save_.lngs[4]);
                            record.Add("ver", 111L);
                            record.Add("is_alive", 1L);
                            kairoBase.ConnectGameData(record);
                        }
                        MyFriend myFriend = MyFriend.GetInstance();
                        myFriend.CgiSetItemKounyuu();
                        // Gathers the friends whose flag_ passes BitUtil.Check with 1 and clears
                        // that flag while collecting, before CgiSetSurechigai is called with true.
                        // The call is skipped when none are flagged.
                        Vector<Friend> flagged = new Vector<Friend>();
                        for (int i = 0; i < myFriend.friends_.Size(); i++)
                        {
                            Friend friend = myFriend.friends_.ElementAt(i);
                            if (BitUtil.Check(friend.flag_.Get(), 1))
                            {
                                flagged.AddElement(friend);
                                friend.flag_ = new SecureInt(BitUtil.Off(friend.flag_.Get(), 1));
                            }
                        }
                        if (flagged.Size() > 0)
                        {
                            myFriend.CgiSetSurechigai(flagged, true);
                        }
                        // Same pass for the flag tested with 2, whose collected friends are sent
                        // with false.
                        flagged = new Vector<Friend>();
                        for (int i = 0; i < myFriend.friends_.Size(); i++)
                        {
                            Friend friend = myFriend.friends_.ElementAt(i);
                            if (BitUtil.Check(friend.flag_.Get(), 2))
                            {
                                flagged.AddElement(friend);
                                friend.flag_ = new SecureInt(BitUtil.Off(friend.flag_.Get(), 2));
                            }
                        }
                        if (flagged.Size() > 0)
                        {
                            myFriend.CgiSetSurechigai(flagged, false);
                        }
                        // Removes duplicate friendIds and keeps the first occurrence. For each i,
                        // the inner loop walks from the end down to i+1, so a removal never shifts
                        // an entry it has yet to visit. For ids A,B,A,C, i=0 removes index 2 and
                        // leaves A,B,C.
                        for (int i = 0; i < myFriend.friends_.Size(); i++)
                        {
                            Friend current = myFriend.friends_.ElementAt(i);
                            for (int j = myFriend.friends_.Size() - 1; j > i; j--)
                            {
                                Friend other = myFriend.friends_.ElementAt(j);
                                if (current.friendId_.Get().CompareTo(other.friendId_.Get()) == 0)
                                {
                                    myFriend.friends_.RemoveElementAt(j);
                                }
                            }
                        }
                        // Walks backwards so RemoveElementAt does not skip entries. A friend stays
                        // only if its GetHuman().friend_ is the same object as a non-null friend_
                        // of some human in apdat_.humans_. Every other friend is logged and
                        // dropped.
                        for (int i = myFriend.friends_.Size() - 1; i >= 0; i--)
                        {
                            Friend friend = myFriend.friends_.ElementAt(i);
                            bool is_del = true;
                            for (int j = 0; j < apdat_.humans_.Size(); j++)
                            {
                                Human human = apdat_.humans_.ElementAt(j);
                                if ((human.friend_ != null) && (friend.GetHuman().friend_ == human.friend_))
                                {
                                    is_del = false;
                                    break;
                                }
                            }
                            if (is_del)
                            {
                                Log.Info("#### 削除 " + friend.name_.Get(), null);
                                myFriend.friends_.RemoveElementAt(i);
                            }
                        }
                        // Appends server entries whose friendId is not already in friends_.
                        // Existing local entries are kept unchanged rather than replaced.
                        Vector<Friend> surechigaiList = myFriend.CgiGetSurechigai();
                        for (int i = 0; i < surechigaiList.Size(); i++)
                        {
                            Friend current = surechigaiList.ElementAt(i);
                            bool exists = false;
                            for (int j = 0; j < myFriend.friends_.Size(); j++)
                            {
                                Friend other = myFriend.friends_.ElementAt(j);
                                if (current.friendId_.Get().CompareTo(other.friendId_.Get()) == 0)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                            if (!exists)
                            {
                                myFriend.friends_.AddElement(current);
                            }
                        }
                        // Collects the friend ids of humans that have a friend and a type_ of 0,
                        // then requests their data. The request is made even when the list is
                        // empty.
                        Vector<string> friendIds = new Vector<string>();
                        for (int i = 0; i < apdat_.humans_.Size(); i++)
                        {
                            Human human = apdat_.humans_.ElementAt(i);
                            if (human.friend_ != null)
                            {
                                if (human.type_ == 0)
                                {
                                    friendIds.AddElement(SecureString.ToString(human.friend_.friendId_));
                                }
                            }
                        }
                        MyFriend.GetInstance().CgiGetFriendDataList(friendIds, true);
                        // The game form's login_ flag is cleared only if that form exists. State
                        // is then saved before result_ reports success.
                        if (apdat_.frmGame_ != null)
                        {
                            apdat_.frmGame_.login_ = false;
                        }
                        kairoBase.Save();
                        this.result_ = 1;
                    }
                    catch (Exception e)
                    {
                        if (Config.PRINT)
                        {
                            Log.Info(e);
                        }
                        base.Push(this.MakeErrorDialog());
                        base.Pop();
                    }
                    finally
                    {
                        this.th_ = null;
                    }
                });
                th_.Start();
            }
            else if (this.type_ == TYPE_UPDATE_RANDOM_FRIEND_LIST)
            {
                // Fetches 10 random candidates and appends those whose GetFriendRecastTime is at
                // most -1 and whose friendId is not yet listed. If fewer than 5 (count/2) were
                // added, it fetches 20 with the true flag and filters them the same way, keeping
                // the first pass's additions. Example: 3 added in the first pass is below 5, so
                // the second pass runs.
                this.th_ = new JThread(() =>
                {
                    try
                    {
                        KairoBase kairoBase = KairoBase.GetInstance();
                        MyFriend myFriend = MyFriend.GetInstance();
                        // Called for its effect only; the returned list is not used in this job.
                        myFriend.CgiGetSurechigai();
                        int count = 10;
                        Vector<Friend> candidates = myFriend.CgiRandomFriendList(count, false);
                        int added = 0;
                        for (int i = 0; i < candidates.Size(); i++)
                        {
                            Friend candidate = candidates.ElementAt(i);
                            long recastTime = apdat_.GetFriendRecastTime(candidate);
                            if (recastTime <= -1L)
                            {
                                bool exists = false;
                                for (int k = 0; k < myFriend.friends_.Size(); k++)
                                {
                                    Friend existing = myFriend.friends_.ElementAt(k);
                                    if (candidate.friendId_.Get().CompareTo(existing.friendId_.Get()) == 0)
                                    {
                                        exists = true;
                                        break;
                                    }
                                }
                                if (!exists)
                                {
                                    myFriend.friends_.AddElement(candidate);
                                    added++;
                                }
                            }
                        }
                        if (added < (count / 2))
                        {
                            candidates = myFriend.CgiRandomFriendList(count * 2, true);
                            added = 0;
                            for (int i = 0; i < candidates.Size(); i++)
                            {
                                Friend candidate = candidates.ElementAt(i);
                                long recastTime = apdat_.GetFriendRecastTime(candidate);
                                if (recastTime <= -1L)
                                {
                                    bool exists = false;
                                    for (int k = 0; k < myFriend.friends_.Size(); k++)
                                    {
                                        Friend existing = myFriend.friends_.ElementAt(k);
                                        if (candidate.friendId_.Get().CompareTo(existing.friendId_.Get()) == 0)
                                        {
                                            exists = true;
                                            break;
                                        }
                                    }
                                    if (!exists)
                                    {
                                        myFriend.friends_.AddElement(candidate);
                                        added++;
                                    }
                                }
                            }
                        }
                        kairoBase.Save();
                        this.result_ = 1;
                    }
                    catch (Exception e)
                    {
                        if (Config.PRINT)
                        {
                            Log.Info(e);
                        }
                        base.Push(this.MakeErrorDialog());
                        base.Pop();
                        // This job also sets result_ to -1 on failure, after the error dialog has
                        // been pushed.
                        this.result_ = -1;
                    }
                    finally
                    {
                        this.th_ = null;
                    }
                });
                th_.Start();
            }
            // A job that just started keeps both labels blank; otherwise the type's row from
            // softLabels_ applies.
            if (this.th_ != null)
            {
                this.SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[0], null, null);
            }
            else
            {
                this.SetSoftLabel(AppData.softLabels_[soft_label_left], AppData.softLabels_[soft_label_right], null, null);
            }
            return true;
        }

        /// <summary>
        /// Wraps _update so soft labels are reapplied every frame, even when _update returns early
        /// or throws. They stay blank while th_ runs and switch to the type's row once it is null,
        /// which is how labels appear after a job finishes.
        /// </summary>
        public override bool Update()
        {
            try
            {
                return this._update();
            }
            finally
            {
                if (this.th_ != null)
                {
                    this.SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[0], null, null);
                }
                else
                {
                    this.SetSoftLabel(AppData.softLabels_[softLabels_[this.type_][0]], AppData.softLabels_[softLabels_[this.type_][1]], null, null);
                }
            }
        }

        private bool _update()
        {
            base.Update();
            // Adding 1 and then taking modulo Int32.MaxValue wraps to 0 instead of overflowing. At
            // MaxValue-1 the sum is MaxValue, which yields 0.
            this.frame_ = (this.frame_ + 1) % Int32.MaxValue;
            this.loopCounter_ = (this.loopCounter_ + 1) % Int32.MaxValue;
            // While the job runs, the form only redraws the form stack and stays put, returning
            // before the type checks below.
            if (this.th_ != null)
            {
                formMan_.DrawAllForms();
                return true;
            }
            // The two sync types have no screen of their own, so they pop as soon as the thread
            // has finished, whatever its result.
            if ((this.type_ == TYPE_RESIST_MY_GAMEDATA) && (this.th_ == null))
            {
                return base.Pop();
            }
            if ((this.type_ == TYPE_UPDATE_RANDOM_FRIEND_LIST) && (this.th_ == null))
            {
                return base.Pop();
            }
            return true;
        }

        /// <summary>
        /// Moves the origin so a 240×240 layout sits centred in the game view; a 320×240 view gives
        /// an origin of (40, 0). Exceptions from _draw are logged only under Config.PRINT and then
        /// swallowed, and the finally block always resets the origin to (0, 0).
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            g.SetOrigin((this.view_.GetGameWidth() - 240) / 2, (this.view_.GetGameHeight() - 240) / 2);
            try
            {
                this._draw(g);
            }
            catch (Exception e)
            {
                if (Config.PRINT)
                {
                    Log.Info(e);
                }
                if (Config.PRINT)
                {
                    Log.Info("type_" + this.type_, null);
                }
            }
            finally
            {
                g.SetOrigin(0, 0);
            }
        }

        public void _draw(Graphics g)
        {
            // Reads save ints[7] only when a save exists. A nonzero value turns on the dark
            // full-view overlay in the four bonus screens.
            bool isJp = false;
            if (apdat_.save_ != null)
            {
                isJp = apdat_.save_.ints[7] != 0;
            }
            ResourceManager friendResource = resFriend_;
            // While a job runs, only the connecting indicator is drawn, whatever the type.
            if (this.th_ != null)
            {
                ConnectForm.DrawConnect(g);
            }
            else if (this.type_ == TYPE_INPUT_NAME)
            {
                // Fixed 216×128 panel at (12, 60), with a two-colour frame and a vertical gradient
                // drawn 2 px inside it. RENAME and SEARCH use the same panel.
                int x = 12;
                int y = 60;
                int width = 0xd8;
                int height = 0x80;
                FillRect2(g, x, y, width, height, Graphics.GetColorOfRGB(0x95, 0x95, 0xab), Graphics.GetColorOfRGB(0xcc, 0xce, 0xf1));
                DrawGradation(g, x + 2, y + 2, 0, 0, width - 4, height - 4, 1, 0x7d, 0xff, 0x6b, 220, 0xff);
                g.SetColor(Graphics.GetColorOfRGB(0xa4, 0xa8, 0xb2));
                g.DrawString(KairoText.LT("开始游戏前"), 120f, (float)(y + 10), 2);
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("请输入你的昵称"), 120f, (float)(y + 0x1c), 2);
                FillRect2(g, x + 0x18, y + 0x2f, 0xab, 0x18, Graphics.GetColorOfRGB(0xb8, 0xb8, 0xb8), COLOR_WHITE);
                g.SetColor(0xa6, 0xa7, 0xb3);
                string comment = KairoText.LT("触摸这里");
                // Shows the placeholder until text_ holds at least one character, then shows the
                // entered text instead.
                if ((this.text_ != null) && (StringEx.Length(this.text_) > 0))
                {
                    comment = this.text_;
                }
                g.DrawString(comment, 120f, (float)(y + 0x35), 2);
                // Touch id 0x20000 is the input field and 0x20001 the OK button. GetTouchValue
                // maps both to select_, because they share the same high 16 bits.
                GameView.AddTouch(g, 3, x + 0x18, y + 0x2f, 0xab, 0x18, 0x20000, TouchOption.Create().Margin(5, 5, 10, 10));
                if (this.select_ == 0)
                {
                    apdat_.resCom_.seb[0].Draw(g, (float)((x + 0x18) + 0xab), (float)((y + 0x2f) + 12), apdat_.resCom_.img, -1);
                }
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("※之后可以变更※"), 120f, (float)(y + 0x4d), 2);
                g.SetColor(Graphics.GetColorOfRGB(70, 70, 70));
                // DrawCommand returns the drawn button's rectangle as x, y, width and height,
                // which is passed straight on as the touch area.
                int[] rect = this.DrawCommand(g, KairoText.LT("OK"), 120, (y + height) - 0x19, 2, true, 20, this.select_ == 1);
                GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20001, TouchOption.Create().Margin(40, 40, 10, 20));
                friendResource.seb[RESFRIEND_SEB_OBJ01].DrawFrame(g, (float)(x + 0x8e), (float)(y + 0x6d), friendResource.img, 0, -1);
            }
            else if (this.type_ == TYPE_RENAME)
            {
                // Same panel as name entry, but with a single prompt line. The field starts with
                // the saved name that Init copied into text_.
                int x = 12;
                int y = 60;
                int width = 0xd8;
                int height = 0x80;
                FillRect2(g, x, y, width, height, Graphics.GetColorOfRGB(0x95, 0x95, 0xab), Graphics.GetColorOfRGB(0xcc, 0xce, 0xf1));
                DrawGradation(g, x + 2, y + 2, 0, 0, width - 4, height - 4, 1, 0x7d, 0xff, 0x6b, 220, 0xff);
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("请输入新的昵称"), 120f, (float)(y + 0x1c), 2);
                FillRect2(g, x + 0x18, y + 0x2f, 0xab, 0x18, Graphics.GetColorOfRGB(0xb8, 0xb8, 0xb8), COLOR_WHITE);
                g.SetColor(0xa6, 0xa7, 0xb3);
                string comment = KairoText.LT("触摸这里");
                if ((this.text_ != null) && (StringEx.Length(this.text_) > 0))
                {
                    comment = this.text_;
                }
                g.DrawString(comment, 120f, (float)(y + 0x35), 2);
                GameView.AddTouch(g, 3, x + 0x18, y + 0x2f, 0xab, 0x18, 0x20000, TouchOption.Create().Margin(5, 5, 10, 10));
                if (this.select_ == 0)
                {
                    apdat_.resCom_.seb[0].Draw(g, (float)((x + 0x18) + 0xab), (float)((y + 0x2f) + 12), apdat_.resCom_.img, -1);
                }
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("※之后可以变更※"), 120f, (float)(y + 0x4d), 2);
                g.SetColor(Graphics.GetColorOfRGB(70, 70, 70));
                int[] rect = this.DrawCommand(g, KairoText.LT("OK"), 120, (y + height) - 0x19, 2, true, 20, this.select_ == 1);
                GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20001, TouchOption.Create().Margin(40, 40, 10, 20));
                friendResource.seb[RESFRIEND_SEB_OBJ01].DrawFrame(g, (float)(x + 0x8e), (float)(y + 0x6d), friendResource.img, 0, -1);
            }
            else if (this.type_ == TYPE_FRIEND_LIST)
            {
                int width = 0xe0;
                int height = 0xe0;
                // Rounded-up division. With FRIEND_MAX 12, (12+5-1)/5 = 3 pages. The paging
                // variant of DrawWindow is used only when there is more than one page.
                int pageCount = ((this.friendData_.FRIEND_MAX + FRIEND_LIST_MAX) - 1) / FRIEND_LIST_MAX;
                // The title shows the saved name and the minutes from friSave_.ints[1], split into
                // hours and minutes and tab-separated for the <1> and <2> tokens. 135 minutes
                // shows 2 and 15.
                string title = KairoText.LT("<0>  <1>小时 <2>分", this.friendData_.friSave_.strs[0] + "\t" + (this.friendData_.friSave_.ints[1].Get() / 60) + "\t" + (this.friendData_.friSave_.ints[1].Get() % 60));
                int[] rect = null;
                if (pageCount > 1)
                {
                    rect = DrawWindow(g, width, height, title, 11, 2, 0x15, MyFormBase.WNDFLAG_BOX, this.page_, pageCount);
                }
                else
                {
                    rect = DrawWindow(g, width, height, title, 11, 2, 0x15, MyFormBase.WNDFLAG_BOX);
                }
                int lineY = rect[MyFormBase.WNDRET_BOX_TOP] + 5;
                int headerX = rect[MyFormBase.WNDRET_BOX_LEFT] + 6;
                g.SetColor(COLOR_BLACK);
                g.DrawString(LF("10,,+1"), KairoText.LT("上次启动时"), (float)headerX, (float)lineY);
                g.SetColor(COLOR_BLUE);
                g.DrawString(LF("10,,+1"), KairoText.LT("累计"), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x5b), (float)lineY);
                // Total minutes from friSave_.ints[2], split the same way and right-aligned 5 px
                // inside the box edge.
                int minute = this.friendData_.friSave_.ints[2].Get();
                g.DrawString(LF("10,,+1"), KairoText.LT("<0>小时<1>分", (minute / 60) + "\t" + (minute % 60)), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 5), (float)lineY, 4);
                int nameX = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
                int centerX = 120;
                int timeX = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10;
                lineY = rect[MyFormBase.WNDRET_BOX_TOP] + 20;
                for (int i = 0; i < FRIEND_LIST_MAX; i++)
                {

                    // Slot index across pages. Slots at or beyond FRIEND_MAX draw nothing and
                    // register no touch, but still advance lineY by 32.
                    int index = (this.page_ * FRIEND_LIST_MAX) + i;
                    if (index < this.friendData_.FRIEND_MAX)
                    {
                        Friend friend = null;
                        bool isApply = false;
                        // A slot is reserved for pending applications only when some exist and the
                        // list still has room. With FRIEND_MAX at most 5 it is the last slot, and
                        // friend i stays at index i. Otherwise it is slot 0 and friend i appears
                        // at index i+1. Example: FRIEND_MAX 5 with 2 friends gives friend, friend,
                        // empty, empty, apply.
                        if ((this.friendData_.applyList_.Size() > 0) && (this.friendData_.friendList_.Size() < this.friendData_.FRIEND_MAX))
                        {
                            if (this.friendData_.FRIEND_MAX <= FRIEND_LIST_MAX)
                            {
                                if (index == (this.friendData_.FRIEND_MAX - 1))
                                {
                                    isApply = true;
                                }
                                else if (index < this.friendData_.friendList_.Size())
                                {
                                    friend = this.friendData_.friendList_.ElementAt(index);
                                }
                            }
                            else if (index == 0)
                            {
                                isApply = true;
                            }
                            else if ((index - 1) < this.friendData_.friendList_.Size())
                            {
                                friend = this.friendData_.friendList_.ElementAt(index - 1);
                            }
                        }
                        else if (index < this.friendData_.friendList_.Size())
                        {
                            friend = this.friendData_.friendList_.ElementAt(index);
                        }
                        int line1Y = lineY + 2;
                        int line2Y = lineY + 0x12;
                        int centerY = lineY + 10;
                        if (friend != null)
                        {
                            FillRect2(g, rect[MyFormBase.WNDRET_BOX_LEFT] + 3, lineY, 0xc4, 0x20, Graphics.GetColorOfRGB(0x1f, 80, 0x4b), COLOR_WHITE);
                            g.SetColor(COLOR_BLACK);
                            g.DrawString(LF("10,,+1"), KairoText.LT("<0>", SecureString.ToString(friend.name_)), (float)nameX, (float)centerY, 1);
                            g.SetColor(COLOR_RED);
                            g.DrawString(LF("10,,+1"), KairoText.LT("<0>小时<1>分", (friend.minute_.Get() / 60) + "\t" + (friend.minute_.Get() % 60)), (float)timeX, (float)centerY, 4);
                        }
                        else if (isApply)
                        {
                            FillRect2(g, rect[MyFormBase.WNDRET_BOX_LEFT] + 3, lineY, 0xc4, 0x20, Graphics.GetColorOfRGB(0x1f, 80, 0x4b), COLOR_WHITE);
                            // The apply row names only the first pending applicant, and adds a
                            // count of the others when more than one is waiting.
                            friend = this.friendData_.applyList_.FirstElement();
                            g.SetColor(COLOR_BLACK);
                            g.DrawString(LF("10,,+1"), KairoText.LT("<0>", SecureString.ToString(friend.name_)), (float)nameX, (float)line1Y, 1);
                            g.DrawString(LF("10,,+1"), KairoText.LT("<0>小时<1>分", (friend.minute_.Get() / 60) + "\t" + (friend.minute_.Get() % 60)), (float)timeX, (float)line1Y, 4);
                            g.DrawString(LF("10,,+1"), KairoText.LT("提出申请。"), (float)nameX, (float)line2Y, 1);
                            if ((this.friendData_.applyList_.Size() - 1) > 0)
                            {
                                g.DrawString(LF("10,,+1"), KairoText.LT("其他<0>个", this.friendData_.applyList_.Size() - 1), (float)timeX, (float)line2Y, 4);
                            }
                        }
                        else
                        {
                            // Any slot with neither a friend nor the apply entry becomes a search
                            // prompt in a teal box.
                            FillRect2(g, rect[MyFormBase.WNDRET_BOX_LEFT] + 3, lineY, 0xc4, 0x20, Graphics.GetColorOfRGB(0x1f, 80, 0x4b), Graphics.GetColorOfRGB(0x59, 0xa7, 0x99));
                            g.SetColor(COLOR_WHITE);
                            g.DrawString(LF("10,,+1"), KairoText.LT("寻找好友"), (float)centerX, (float)centerY, 2);
                        }
                        // The pointer is drawn only while this form is active and row i is the
                        // selected one.
                        if (this.Active() && (i == this.select_))
                        {
                            apdat_.resCom_.seb[0].Draw(g, (float)((rect[MyFormBase.WNDRET_BOX_LEFT] + 3) + 0xc4), (float)(lineY + 14), apdat_.resCom_.img, -1);
                        }
                        // Row touch ids are 0x20000 plus the row number 0–4, so tapping a row sets
                        // select_ to that row.
                        GameView.AddTouch(g, 3, rect[MyFormBase.WNDRET_BOX_LEFT] + 3, lineY, 0xc4, 0x20, 0x20000 | i, TouchOption.Create().Margin(5, 5, 0, 0));
                    }
                    lineY += 0x20;
                }
                // x and y both hold horizontal centres for the two footer buttons: one third and
                // two thirds across the box, each pushed 16 px outward.
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 0x10;
                int y = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x10;
                g.SetColor(COLOR_BLACK);
                lineY = MyFormBase.GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
                // A footer button is highlighted when select_ is 5 and select2_ names it. Their
                // ids 0x20005 and 0x20006 are split back into those two fields by SetTouchValue.
                int[] cmd = this.DrawCommand(g, KairoText.LT("好友说明"), x, lineY, 2, (this.select_ == 5) && (this.select2_ == 0), 10, (this.select_ == 5) && (this.select2_ == 0));
                GameView.AddTouch(g, 3, cmd[0], cmd[1], cmd[2], cmd[3], 0x20005, TouchOption.Create().Margin(20, 20, 10, 10));
                cmd = this.DrawCommand(g, KairoText.LT("告知ID"), y, lineY, 2, (this.select_ == 5) && (this.select2_ == 1), 10, (this.select_ == 5) && (this.select2_ == 1));
                GameView.AddTouch(g, 3, cmd[0], cmd[1], cmd[2], cmd[3], 0x20006, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_SEARCH)
            {
                // Search panel in the same frame as name entry: the player's own ID above, the
                // search input field below, and a search button at the bottom.
                int x = 12;
                int y = 60;
                int width = 0xd8;
                int height = 0x80;
                FillRect2(g, x, y, width, height, Graphics.GetColorOfRGB(0x95, 0x95, 0xab), Graphics.GetColorOfRGB(0xcc, 0xce, 0xf1));
                DrawGradation(g, x + 2, y + 2, 0, 0, width - 4, height - 4, 1, 0x7d, 0xff, 0x6b, 220, 0xff);
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("你的ID在这里（触摸）"), 120f, (float)(y + 10), 2);
                FillRect2(g, x + 0x18, y + 0x19, 0xab, 0x18, Graphics.GetColorOfRGB(0x6a, 0x6a, 0x6a), Graphics.GetColorOfRGB(0x98, 0x98, 0x98));
                g.SetColor(COLOR_WHITE);
                string s = this.friendData_.GetFriendID();
                string text1 = string.Empty;
                try
                {
                    // Builds the ID right to left and puts a comma before every third digit
                    // counted from the right, except at the front. For 1234567 the commas go in
                    // before 567 and before 234, giving 1,234,567. Any exception while slicing
                    // leaves the box empty.
                    for (int i = StringEx.Length(s) - 1; i >= 0; i--)
                    {
                        text1 = StringEx.SubstringJ(s, i, i + 1) + text1;
                        int digitIndex = (StringEx.Length(s) - 1) - i;
                        if ((i != 0) && ((digitIndex % 3) == 2))
                        {
                            text1 = "," + text1;
                        }
                    }
                }
                catch (Exception)
                {
                    text1 = string.Empty;
                }
                g.DrawString(text1, 120f, (float)(y + 0x20), 2);
                // Tapping the ID box uses the 0x3e80000 group, so it sets select2_ instead of
                // select_.
                GameView.AddTouch(g, 3, x + 0x18, y + 0x19, 0xab, 0x18, 0x3e80001, TouchOption.Create().Margin(40, 40, 10, 10));
                g.SetColor(Graphics.GetColorOfRGB(0xcf, 0xf5, 0xff));
                g.DrawString(KairoText.LT("搜索在这里"), 120f, (float)(y + 0x38), 2);
                FillRect2(g, x + 0x18, y + 0x47, 0xab, 0x18, Graphics.GetColorOfRGB(0xb8, 0xb8, 0xb8), COLOR_WHITE);
                g.SetColor(0xa6, 0xa7, 0xb3);
                string comment = KairoText.LT("在这里输入");
                if ((this.text_ != null) && (StringEx.Length(this.text_) > 0))
                {
                    comment = this.text_;
                }
                g.DrawString(comment, 120f, (float)(y + 0x4d), 2);
                GameView.AddTouch(g, 3, x + 0x18, y + 0x47, 0xab, 0x18, 0x20000, TouchOption.Create().Margin(5, 5, 20, 5));
                // The field pointer appears only while this form is on top of the stack and
                // select_ is 0, so it hides under any dialog pushed over it.
                if ((formMan_.GetTopForm() == this) && (this.select_ == 0))
                {
                    apdat_.resCom_.seb[0].Draw(g, (float)((x + 0x18) + 0xab), (float)((y + 0x47) + 12), apdat_.resCom_.img, -1);
                }
                g.SetColor(Graphics.GetColorOfRGB(70, 70, 70));
                int[] rect = this.DrawCommand(g, KairoText.LT("搜索"), 120, (y + height) - 0x19, 2, true, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20001, TouchOption.Create().Margin(40, 40, 10, 20));
            }
            else if (this.type_ == TYPE_APPLY)
            {
                // Confirmation window with exclamation sprites at both top corners, the friend's
                // name and play time, and two buttons with ids 0x20000 and 0x20001. APPROVE,
                // REFUSE and REFUSE2 repeat this layout.
                int width = 0xd4;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("确认"), 5, 6, 7, MyFormBase.WNDFLAG_BOX);
                int textY = rect[MyFormBase.WNDRET_BOX_TOP] + 13;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 13;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                x = rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x22;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 11;
                string text1 = KairoText.LT("<0>");
                text1 = StringUtil.Replace(text1, SecureString.ToString(this.friend_.name_));
                g.DrawString(text1, 120f, (float)textY, 2);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x1b;
                text1 = KairoText.LT("游戏时间 <0>小时<1>分");
                // StringUtil.Replace fills <0> and <1> from the tab-separated value, here hours
                // and then minutes; 90 minutes gives 1 and 30.
                text1 = StringUtil.Replace(text1, (this.friend_.minute_.Get() / 60) + "\t" + (this.friend_.minute_.Get() % 60));
                g.DrawString(text1, 120f, (float)textY, 2);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x2e;
                g.DrawString(KairoText.LT("需要一点时间进行确认"), 120f, (float)textY, 2);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 0x10;
                int rightX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x10;
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 0x13;
                int[] rect2 = this.DrawCommand(g, KairoText.LT("申请"), x, textY, 2, this.select_ == 0, 10, this.select_ == 0);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20000, TouchOption.Create().Margin(20, 20, 10, 10));
                rect2 = this.DrawCommand(g, KairoText.LT("取消"), rightX, textY, 2, this.select_ == 1, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20001, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_APPLY_CONFIRM)
            {
                // Report window shown after applying. Its button centres use -8 and +24 instead of
                // ±16, which moves both buttons 8 px to the right of the usual spots.
                int width = 0xe8;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("报告"), 4, 6, 7, MyFormBase.WNDFLAG_BOX);
                g.SetColor(COLOR_BLACK);
                int y = rect[MyFormBase.WNDRET_BOX_TOP] + 11;
                string text = KairoText.LT("<0>");
                text = StringUtil.Replace(text, SecureString.ToString(this.friend_.name_));
                g.DrawString(LF(",,+16"), text, 120f, (float)y, 2);
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 0x1b;
                g.DrawString(LF(",,-16"), KairoText.LT("提出申请"), 120f, (float)y, 2);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 0x2e;
                g.DrawString(KairoText.LT("请等对方同意"), 120f, (float)y, 2);
                int leftX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 8;
                int rightX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x18;
                g.SetColor(COLOR_BLACK);
                y = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 0x13;
                int[] rect2 = this.DrawCommand(g, KairoText.LT("通知朋友"), leftX, y, 2, this.select_ == 0, 10, this.select_ == 0);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20000, TouchOption.Create().Margin(20, 20, 10, 10));
                rect2 = this.DrawCommand(g, KairoText.LT("关闭"), rightX, y, 2, this.select_ == 1, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20001, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_APPROVE)
            {
                // Same window as APPLY, with approve and refuse buttons and a different note line.
                int width = 0xd4;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("确认"), 5, 6, 7, MyFormBase.WNDFLAG_BOX);
                int textY = rect[MyFormBase.WNDRET_BOX_TOP] + 13;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 13;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                x = rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x22;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 11;
                string text1 = KairoText.LT("<0>");
                text1 = StringUtil.Replace(text1, SecureString.ToString(this.friend_.name_));
                g.DrawString(text1, 120f, (float)textY, 2);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x1b;
                text1 = KairoText.LT("游戏时间 <0>小时<1>分");
                text1 = StringUtil.Replace(text1, (this.friend_.minute_.Get() / 60) + "\t" + (this.friend_.minute_.Get() % 60));
                g.DrawString(text1, 120f, (float)textY, 2);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x2e;
                g.DrawString(KairoText.LT("需要一点时间处理"), 120f, (float)textY, 2);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 0x10;
                int rightX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x10;
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 0x13;
                int[] rect2 = this.DrawCommand(g, KairoText.LT("同意"), x, textY, 2, this.select_ == 0, 10, this.select_ == 0);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20000, TouchOption.Create().Margin(20, 20, 10, 10));
                rect2 = this.DrawCommand(g, KairoText.LT("拒绝"), rightX, textY, 2, this.select_ == 1, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20001, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_APPROVE2)
            {
                // Animated approval report. A jump sprite, a one-shot effect and sound at frame
                // 30, a text reveal that grows with frame_, and a close marker from frame 24 are
                // all timed from frame_.
                int width = 0xd4;
                int height = 0x84;
                string title = KairoText.LT("同意好友");
                int[] rect = DrawWindow(g, width, height, title, 5, 6, 0x15, MyFormBase.WNDFLAG_BOX);
                friendResource.seb[RESFRIEND_SEB_FOUNDATION].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 4), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 6), friendResource.img, 0, -1);
                int startFrame = 0x1e;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 0x2e;
                int y = rect[MyFormBase.WNDRET_BOX_TOP] + 70;
                int animFrame = 0;
                // The jump sprite stays on frame 0 until frame 30, then loops as frame_ modulo its
                // frame count.
                if (this.frame_ >= startFrame)
                {
                    animFrame = this.frame_;
                }
                int maxFrame = friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].GetMaxFrame();
                friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].DrawFrame(g, (float)x, (float)y, friendResource.img, animFrame % maxFrame, -1);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + 0x2e;
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 15;
                // The effect plays frames 0–3 across frames 30–45, since (frame_-30)/4 gives 0 at
                // 30 and 3 at 45. The sound fires only on frame 30 exactly.
                if ((this.frame_ >= startFrame) && (this.frame_ < (startFrame + 0x10)))
                {
                    animFrame = (this.frame_ - startFrame) / 4;
                    friendResource.seb[RESFRIEND_SEB_EFFECT00].DrawFrame(g, (float)x, (float)(y + 8), friendResource.img, animFrame, -1);
                    if (this.frame_ == startFrame)
                    {
                        apdat_.PlaySe(0x1a);
                    }
                }
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x5e), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 13), friendResource.img, 0, -1);
                g.SetColor(COLOR_AQUA);
                g.DrawString(KairoText.LT("增加好友"), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x7c), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 0x13), 1);
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 0x29;
                // The clip height grows one pixel per frame, revealing the message from the top
                // down. It is capped at 240-y so the clip never extends past the 240-high layout.
                int clipHeight = this.frame_;
                if (clipHeight > (240 - y))
                {
                    clipHeight = 240 - y;
                }
                g.SetClip(0f, (float)y, 240f, (float)clipHeight);
                string dialog = KairoText.LT("同意了<co=0070FF><0></co><br>的申请。");
                dialog = StringUtil.Replace(dialog, SecureString.ToString(this.friend_.name_));
                TextLayout.Draw(g, dialog, rect[MyFormBase.WNDRET_BOX_LEFT] + 0x66, y, 100f, 30f, COLOR_BLACK, 4, MyFormBase.Jp() ? 1 : 2);
                g.ClearClip();
                // The close marker appears from frame 24, before the reveal has finished.
                if (this.frame_ >= PLAY_BONUS_END_FRAME)
                {
                    apdat_.resCom_.seb[8].Draw(g, (float)(rect[MyFormBase.WNDRET_RIGHT] - 8), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 8), apdat_.resCom_.img, -1);
                }
                g.SetColor(COLOR_BLACK);
                y = MyFormBase.GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
                g.DrawString(KairoText.LT("进行游戏可能会得到奖励"), 120f, (float)y, 2);
                GameView.AddTouch(2);
            }
            else if (this.type_ == TYPE_REFUSE)
            {
                // Confirmation before refusing or removing a friend. A friend_ state of 3 switches
                // the first button's label; the rest matches the approve window.
                int width = 0xd4;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("确认"), 5, 6, 7, MyFormBase.WNDFLAG_BOX);
                int textY = rect[MyFormBase.WNDRET_BOX_TOP] + 13;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 13;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                x = rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x22;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 11;
                string comment = KairoText.LT("<0>");
                comment = StringUtil.Replace(comment, SecureString.ToString(this.friend_.name_));
                g.DrawString(comment, 120f, (float)textY, 2);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x1b;
                comment = KairoText.LT("游戏时间 <0>小时<1>分");
                comment = StringUtil.Replace(comment, (this.friend_.minute_.Get() / 60) + "\t" + (this.friend_.minute_.Get() % 60));
                g.DrawString(comment, 120f, (float)textY, 2);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x2e;
                g.DrawString(KairoText.LT("※不会通知对方※"), 120f, (float)textY, 2);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 0x10;
                int rightX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x10;
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 0x13;
                string text = KairoText.LT("拒绝");
                if (this.friend_.state_.Get() == 3)
                {
                    text = KairoText.LT("删除");
                }
                int[] rect2 = this.DrawCommand(g, text, x, textY, 2, this.select_ == 0, 10, this.select_ == 0);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20000, TouchOption.Create().Margin(20, 20, 10, 10));
                rect2 = this.DrawCommand(g, KairoText.LT("返回"), rightX, textY, 2, this.select_ == 1, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20001, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_REFUSE2)
            {
                // Second confirmation before deleting. The question is wrapped in a 180×28 layout
                // at x 30 instead of being drawn as a centred string.
                int width = 0xd4;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("确认"), 5, 6, 7, MyFormBase.WNDFLAG_BOX);
                int textY = rect[MyFormBase.WNDRET_BOX_TOP] + 13;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 13;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                x = rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x22;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 11;
                string s = MyFormBase.LT("确定要删除\n<0>吗？");
                s = StringUtil.Replace(s, SecureString.ToString(this.friend_.name_));
                TextLayout.Draw(g, s, 30f, (float)textY, 180f, 28f, Graphics.GetColorOfRGB(0x37, 0x37, 0x37), 4, 34);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x2e;
                g.DrawString(KairoText.LT("※不会通知对方※"), 120f, (float)textY, 2);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 1) / 3) - 0x10;
                int rightX = rect[MyFormBase.WNDRET_BOX_LEFT] + ((rect[MyFormBase.WNDRET_BOX_WIDTH] * 2) / 3) + 0x10;
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 0x13;
                int[] rect2 = this.DrawCommand(g, KairoText.LT("删除"), x, textY, 2, this.select_ == 0, 10, this.select_ == 0);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20000, TouchOption.Create().Margin(20, 20, 10, 10));
                rect2 = this.DrawCommand(g, KairoText.LT("返回"), rightX, textY, 2, this.select_ == 1, 10, this.select_ == 1);
                GameView.AddTouch(g, 3, rect2[0], rect2[1], rect2[2], rect2[3], 0x20001, TouchOption.Create().Margin(20, 20, 10, 10));
            }
            else if (this.type_ == TYPE_ERROR_MSG)
            {
                // Shows textLay_ beside the left icon and text_ as a grey line below it. Both come
                // from MakeErrorMsgForm, which builds this type.
                int width = 0xd4;
                int height = 0x76;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("报告"), 5, 6, 7, MyFormBase.WNDFLAG_BOX);
                int textY = rect[MyFormBase.WNDRET_BOX_TOP] + 13;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 13;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                x = rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x22;
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)x, (float)textY, friendResource.img, 0, -1);
                g.SetColor(COLOR_BLACK);
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 8;
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + 0x22;
                this.textLay_.Draw(g, (float)x, (float)textY);
                g.SetColor(Graphics.GetColorOfRGB(0xb5, 0xb5, 0xba));
                textY = rect[MyFormBase.WNDRET_BOX_TOP] + 0x3d;
                g.DrawString(LF("10,,+1"), this.text_, 120f, (float)textY, 2);
                apdat_.resCom_.seb[8].Draw(g, (float)(rect[MyFormBase.WNDRET_RIGHT] - 11), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 11), apdat_.resCom_.img, -1);
                GameView.AddTouch(2);
            }
            else if (this.type_ == TYPE_ABOUT_FRIEND)
            {
                // Help window built around the layout prepared in Init. Two talking sprites at the
                // bottom corners loop on loopCounter_, and the close button is drawn always
                // highlighted.
                int width = 0xe0;
                int height = 0xad;
                int[] rect = DrawWindow(g, width, height, KairoText.LT("关于好友"), 10, 5, 0x19, MyFormBase.WNDFLAG_BOX);
                this.textLay_.Draw(g, (float)rect[MyFormBase.WNDRET_BOX_LEFT], (float)rect[MyFormBase.WNDRET_BOX_TOP]);
                friendResource.seb[RESFRIEND_SEB_TALK_ASSIST01R].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x11), (float)(rect[MyFormBase.WNDRET_BOX_BOTTOM] - 5), friendResource.img, this.loopCounter_ % friendResource.seb[RESFRIEND_SEB_TALK_ASSIST01R].GetMaxFrame(), -1);
                friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00D].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 0x11), (float)(rect[MyFormBase.WNDRET_BOX_BOTTOM] - 5), friendResource.img, this.loopCounter_ % friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00D].GetMaxFrame(), -1);
                int y = MyFormBase.GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
                this.DrawCommand(g, KairoText.LT("关闭"), 120, y, 2, true, 10, true);
                GameView.AddTouch(2, TouchOption.Create(2));
            }
            else if (this.type_ == TYPE_PLAY_BONUS1)
            {
                // Darkens the whole view with translucent black. The origin is set to (0, 0) so
                // the VIEW_ rectangle is filled in unshifted coordinates, then the origin and
                // render mode are restored.
                if (isJp)
                {
                    g.SetRenderMode(1, 0x30, 0xcf);
                    g.SetColor(COLOR_BLACK);
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    g.SetOrigin(0, 0);
                    g.FillRect((float)GameForm.VIEW_X, (float)GameForm.VIEW_Y, (float)GameForm.VIEW_W, (float)GameForm.VIEW_H);
                    g.SetOrigin(originX, originY);
                    g.SetRenderMode(0, 0xff, 0);
                }
                int savedOriginX = g.GetOriginX();
                int savedOriginY = g.GetOriginY();
                // The horizontal origin drops to 0 so the strip spans the full view width, while
                // the vertical offset is kept. centerY is the middle of the 240-high area below
                // the origin: 120 when that offset is 0.
                g.SetOrigin(0, savedOriginY);
                int centerX = GameForm.VIEW_W / 2;
                int centerY = (240 - g.GetOriginY()) / 2;
                int obiFrames = 4;
                int titleStart = 8;
                int titleFrames = 8;
                int bodyStart = 0x10;
                int bodyFrames = 8;
                int obiMaxWidth = GameForm.VIEW_W;
                int obiMaxHeight = 0x42;
                int left = 0;
                int top = 0;
                int width = 60;
                int height = 12;
                // The strip grows with frame_ and is clamped. The height step is (66-12)/4 = 13,
                // so frame 2 gives 26, frame 5 gives 65, and frame 6 would give 78 but is held at
                // 66. At frame 0 both sizes are zero and nothing visible is drawn.
                width = this.frame_ * ((obiMaxWidth - 60) / obiFrames);
                if (width > obiMaxWidth)
                {
                    width = obiMaxWidth;
                }
                height = this.frame_ * ((obiMaxHeight - 12) / obiFrames);
                if (height > obiMaxHeight)
                {
                    height = obiMaxHeight;
                }
                left = 0;
                top = centerY - (height / 2);
                g.SetRenderMode(1, 0xc0, 0x3f);
                DrawBonusObi(g, left, top, width, height, Graphics.GetColorOfRGB(0xf1, 0xb2, 50), Graphics.GetColorOfRGB(0xea, 0xd7, 12), Graphics.GetColorOfRGB(0xf6, 0xde, 12));
                g.SetRenderMode(0, 0xff, 0);
                if (this.frame_ >= titleStart)
                {
                    width = 0x99;
                    height = 0x13;
                    // From frame 8 the title box is placed by Graph.Easing, whose endpoints are
                    // -width (off the left edge) and the centred position (VIEW_W-width)/2, driven
                    // by the frames elapsed since titleStart over titleFrames.
                    left = Graph.Easing(-width, (GameForm.VIEW_W - width) / 2, titleFrames, this.frame_ - titleStart, 80);
                    top = centerY - 0x27;
                    FillRect3(g, left, top, width, height, Graphics.GetColorOfRGB(0xff, 210, 0x19), Graphics.GetColorOfRGB(0xff, 0xe0, 0x48), Graphics.GetColorOfRGB(0xff, 250, 0xe2));
                    g.SetColor(COLOR_BLACK);
                    string s2 = KairoText.LT("好友奖励(每<0>分钟)", JString.ValueOf(this.friendData_.PLAY_BONUS_INTERVAL_MINUTE));
                    g.DrawString(LF("10,,+1"), s2, (float)(left + (width / 2)), (float)(top + 3), 2);
                }
                if (this.frame_ >= bodyStart)
                {
                    width = 0xcc;
                    height = 0x36;
                    // From frame 16 the body box is placed the same way, using its own width and
                    // the frames elapsed since bodyStart.
                    left = Graph.Easing(-width, (GameForm.VIEW_W - width) / 2, bodyFrames, this.frame_ - bodyStart, 80);
                    top = centerY - 0x10;
                    FillRect2(g, left, top, width, height, Graphics.GetColorOfRGB(7, 0x38, 0x9e), Graphics.GetColorOfRGB(0xce, 0xd9, 0x98));
                    DrawGradation(g, left + 2, top + 2, 0, 0, width - 4, height - 4, 0x72, 0x8e, 0xb0, 80, 0x56, 0x9b);
                    int bodyEnd = bodyStart + bodyFrames;
                    g.SetClip((float)(left + 2), (float)(top + 2), (float)(width - 4), (float)(height - 4));
                    // Before bodyEnd (frame 24) the two characters use the talk sprites; from then
                    // on they switch to the clap sprites, restarting at clap frame 0.
                    if (this.frame_ < bodyEnd)
                    {
                        int talkMaxFrame = friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00R].GetMaxFrame();
                        friendResource.seb[RESFRIEND_SEB_TALK_ASSIST01R].DrawFrame(g, (float)(left + 0x10), (float)(top + 0x39), friendResource.img, this.frame_ % talkMaxFrame, -1);
                        friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00D].DrawFrame(g, (float)(left + 190), (float)(top + 0x39), friendResource.img, this.frame_ % talkMaxFrame, -1);
                    }
                    else
                    {
                        int clapMaxFrame = friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST00R].GetMaxFrame();
                        friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST01R].DrawFrame(g, (float)(left + 0x10), (float)(top + 0x39), friendResource.img, (this.frame_ - bodyEnd) % clapMaxFrame, -1);
                        friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST00D].DrawFrame(g, (float)(left + 190), (float)(top + 0x39), friendResource.img, (this.frame_ - bodyEnd) % clapMaxFrame, -1);
                    }
                    g.ClearClip();
                    g.SetColor(COLOR_WHITE);
                    // Minutes earned from friends, read from friSave_.ints[3] and split into hours
                    // and minutes.
                    string text = KairoText.LT("从好友处获得<co=254,233,1><0></co>小时<co=254,233,1><1></co>分", (this.friendData_.friSave_.ints[3].Get() / 60) + "\t" + (this.friendData_.friSave_.ints[3].Get() % 60));
                    TextLayout.Draw(LF("10,,+1"), g, text, (float)(left + (width / 2)), (float)(top + 5), COLOR_WHITE, 2);
                    friendResource.DrawSeb(g, (float)(left + 0x3b), (float)((top + 9) + 9), RESFRIEND_SEB_TICKET);
                    int playBonus = this.friendData_.GetPlayBonus();
                    apdat_.DrawNumImage(g, RESFRIEND_SEB_NUM_TICKET, string.Empty, playBonus, string.Empty, ((left + 80) + 7), (top + 12) + 9, 0, 2);
                    friendResource.seb[RESFRIEND_SEB_GET].DrawFrame(g, (float)(left + 0x62), (float)((top + 11) + 9), friendResource.img, 0, -1);
                    g.SetColor(COLOR_WHITE);
                    // The max label is added when GetPlayBonus has reached PLAY_BONUS_MAX.
                    if (this.friendData_.GetPlayBonus() >= this.friendData_.PLAY_BONUS_MAX)
                    {
                        g.DrawString(LF("10,,+1"), KairoText.LT("(最大)"), (float)(left + 0x85), (float)((top + 12) + 9), 1);
                    }
                }
                // From frame 24, two buttons with ids 0x20000 and 0x20001 are placed relative to
                // the body box's final left and top.
                if (this.frame_ >= PLAY_BONUS_END_FRAME)
                {
                    g.SetColor(COLOR_WHITE);
                    int[] rect = this.DrawCommand(g, KairoText.LT("获取"), left + 0x43, top + 0x25, 2, this.select_ == 0, 10, this.select_ == 0);
                    GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20000, TouchOption.Create().Margin(20, 10, 15, 15));
                    rect = this.DrawCommand(g, KairoText.LT("下次"), left + 0x8b, top + 0x25, 2, this.select_ == 1, 10, this.select_ == 1);
                    GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20001, TouchOption.Create().Margin(10, 20, 15, 15));
                }
            }
            else if (this.type_ == TYPE_PLAY_BONUS2)
            {
                // Report-style screen after a bonus is collected. It uses the APPROVE2 timeline
                // and shows value1_ as the ticket count in both the digits and the message.
                if (isJp)
                {
                    g.SetRenderMode(1, 0x30, 0xcf);
                    g.SetColor(COLOR_BLACK);
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    g.SetOrigin(0, 0);
                    g.FillRect((float)GameForm.VIEW_X, (float)GameForm.VIEW_Y, (float)GameForm.VIEW_W, (float)GameForm.VIEW_H);
                    g.SetOrigin(originX, originY);
                    g.SetRenderMode(0, 0xff, 0);
                }
                string title = KairoText.LT("报告");
                int flags = MyFormBase.WNDFLAG_BOX;
                int[] rect = DrawWindow(g, 0xd6, 0x76, title, 6, 4, 7, flags);
                friendResource.seb[RESFRIEND_SEB_FOUNDATION].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 4), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 6), friendResource.img, 0, -1);
                int startFrame = 0x1e;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 0x2e;
                int y = rect[MyFormBase.WNDRET_BOX_TOP] + 70;
                int animFrame = 0;
                if (this.frame_ >= startFrame)
                {
                    animFrame = this.frame_;
                }
                int maxFrame = friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].GetMaxFrame();
                friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].DrawFrame(g, (float)x, (float)y, friendResource.img, animFrame % maxFrame, -1);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + 14;
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 15;
                friendResource.DrawSeb(g, (float)x, (float)y, RESFRIEND_SEB_TICKET);
                DrawNumImage(g, RESFRIEND_SEB_NUM_TICKET, this.value1_, (x + 0x15) + 7, y + 3, 0, 2);
                friendResource.seb[RESFRIEND_SEB_GET].DrawFrame(g, (float)(x + 0x27), (float)(y + 3), friendResource.img, 0, -1);
                if ((this.frame_ >= startFrame) && (this.frame_ < (startFrame + 0x10)))
                {
                    animFrame = (this.frame_ - startFrame) / 4;
                    friendResource.seb[RESFRIEND_SEB_EFFECT00].DrawFrame(g, (float)(x + 8), (float)(y + 8), friendResource.img, animFrame, -1);
                    if (this.frame_ == startFrame)
                    {
                        apdat_.PlaySe(0x1a);
                    }
                }
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x5e), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 13), friendResource.img, 0, -1);
                g.SetColor(COLOR_AQUA);
                g.DrawString(LF("10,,+1"), KairoText.LT("好友奖励GET"), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 120), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 0x13), 1);
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 0x29;
                // Same top-down reveal as APPROVE2: one pixel per frame, capped at the bottom of
                // the 240-high layout.
                int clipHeight = this.frame_;
                if (clipHeight > (240 - y))
                {
                    clipHeight = 240 - y;
                }
                g.SetClip(0f, (float)y, 240f, (float)clipHeight);
                string dialog = KairoText.LT("获得<co=0070FF>点券<0>张</co><br>。");
                dialog = StringUtil.Replace(dialog, JString.ValueOf(this.value1_));
                TextLayout.Draw(g, dialog, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x58), (float)y, 120f, 30f, COLOR_BLACK, 4, 2);
                g.ClearClip();
                // The close marker appears only from frame 50, later than on APPROVE2.
                if (this.frame_ >= PLAY_BONUS2_END_FRAME)
                {
                    apdat_.resCom_.seb[8].Draw(g, (float)(rect[MyFormBase.WNDRET_RIGHT] - 0x11), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 14), apdat_.resCom_.img, -1);
                }
                GameView.AddTouch(2);
            }
            else if (this.type_ == TYPE_NEW_FRIEND_BONUS1)
            {
                // Same strip timeline as PLAY_BONUS1, but the count and ticket total come from
                // newFriendList_.
                if (isJp)
                {
                    g.SetRenderMode(1, 0x30, 0xcf);
                    g.SetColor(COLOR_BLACK);
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    g.SetOrigin(0, 0);
                    g.FillRect((float)GameForm.VIEW_X, (float)GameForm.VIEW_Y, (float)GameForm.VIEW_W, (float)GameForm.VIEW_H);
                    g.SetOrigin(originX, originY);
                    g.SetRenderMode(0, 0xff, 0);
                }
                int savedOriginX = g.GetOriginX();
                int savedOriginY = g.GetOriginY();
                g.SetOrigin(0, savedOriginY);
                int centerX = GameForm.VIEW_W / 2;
                int centerY = (240 - g.GetOriginY()) / 2;
                int obiFrames = 4;
                int titleStart = 8;
                int titleFrames = 8;
                int bodyStart = 0x10;
                int bodyFrames = 8;
                int obiMaxWidth = GameForm.VIEW_W;
                int obiMaxHeight = 0x42;
                int left = 0;
                int top = 0;
                int width = 60;
                int height = 12;
                width = this.frame_ * ((obiMaxWidth - 60) / obiFrames);
                if (width > obiMaxWidth)
                {
                    width = obiMaxWidth;
                }
                height = this.frame_ * ((obiMaxHeight - 12) / obiFrames);
                if (height > obiMaxHeight)
                {
                    height = obiMaxHeight;
                }
                left = 0;
                top = centerY - (height / 2);
                g.SetRenderMode(1, 0xc0, 0x3f);
                DrawBonusObi(g, left, top, width, height, Graphics.GetColorOfRGB(0xf1, 0xb2, 50), Graphics.GetColorOfRGB(0xea, 0xd7, 12), Graphics.GetColorOfRGB(0xf6, 0xde, 12));
                g.SetRenderMode(0, 0xff, 0);
                if (this.frame_ >= titleStart)
                {
                    width = 0x99;
                    height = 0x13;
                    left = Graph.Easing(-width, (GameForm.VIEW_W - width) / 2, titleFrames, this.frame_ - titleStart, 80);
                    top = centerY - 0x27;
                    FillRect3(g, left, top, width, height, Graphics.GetColorOfRGB(0xff, 210, 0x19), Graphics.GetColorOfRGB(0xff, 0xe0, 0x48), Graphics.GetColorOfRGB(0xff, 250, 0xe2));
                    g.SetColor(COLOR_BLACK);
                    g.DrawString(KairoText.LT("好友奖励"), (float)(left + (width / 2)), (float)(top + 3), 2);
                }
                if (this.frame_ >= bodyStart)
                {
                    width = 0xcc;
                    height = 0x36;
                    left = Graph.Easing(-width, (GameForm.VIEW_W - width) / 2, bodyFrames, this.frame_ - bodyStart, 80);
                    top = centerY - 0x10;
                    FillRect2(g, left, top, width, height, Graphics.GetColorOfRGB(7, 0x38, 0x9e), Graphics.GetColorOfRGB(0xce, 0xd9, 0x98));
                    DrawGradation(g, left + 2, top + 2, 0, 0, width - 4, height - 4, 0x72, 0x8e, 0xb0, 80, 0x56, 0x9b);
                    int bodyEnd = bodyStart + bodyFrames;
                    g.SetClip((float)(left + 2), (float)(top + 2), (float)(width - 4), (float)(height - 4));
                    if (this.frame_ < bodyEnd)
                    {
                        int talkMaxFrame = friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00R].GetMaxFrame();
                        friendResource.seb[RESFRIEND_SEB_TALK_ASSIST01R].DrawFrame(g, (float)(left + 0x10), (float)(top + 0x39), friendResource.img, this.frame_ % talkMaxFrame, -1);
                        friendResource.seb[RESFRIEND_SEB_TALK_ASSIST00D].DrawFrame(g, (float)(left + 190), (float)(top + 0x39), friendResource.img, this.frame_ % talkMaxFrame, -1);
                    }
                    else
                    {
                        int clapMaxFrame = friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST00R].GetMaxFrame();
                        friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST01R].DrawFrame(g, (float)(left + 0x10), (float)(top + 0x39), friendResource.img, (this.frame_ - bodyEnd) % clapMaxFrame, -1);
                        friendResource.seb[RESFRIEND_SEB_CLAP_ASSIST00D].DrawFrame(g, (float)(left + 190), (float)(top + 0x39), friendResource.img, (this.frame_ - bodyEnd) % clapMaxFrame, -1);
                    }
                    g.ClearClip();
                    g.SetColor(COLOR_WHITE);
                    string text = KairoText.LT("好友增加了<co=254,233,1><0>人</co>！", JString.ValueOf(this.friendData_.newFriendList_.Size()));
                    TextLayout.Draw(g, text, (float)(left + (width / 2)), (float)(top + 5), COLOR_WHITE, 2);
                    friendResource.DrawSeb(g, (float)(left + 0x3b), (float)((top + 9) + 9), RESFRIEND_SEB_TICKET);
                    // Tickets are PLAY_NEW_FRIEND_BONUS times the number of new friends; 3 new
                    // friends with a bonus of 2 each shows 6.
                    int playBonus = this.friendData_.PLAY_NEW_FRIEND_BONUS * this.friendData_.newFriendList_.Size();
                    DrawNumImage(g, RESFRIEND_SEB_NUM_TICKET, playBonus, ((left + 80) + 7), (top + 12) + 9, 0, 2);
                    friendResource.seb[RESFRIEND_SEB_GET].DrawFrame(g, (float)(left + 0x62), (float)((top + 11) + 9), friendResource.img, 0, -1);
                }
                if (this.frame_ >= PLAY_BONUS_END_FRAME)
                {
                    g.SetColor(COLOR_WHITE);
                    int[] rect = this.DrawCommand(g, KairoText.LT("获取"), left + 0x43, top + 0x25, 2, this.select_ == 0, 10, this.select_ == 0);
                    GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20000, TouchOption.Create().Margin(20, 10, 15, 15));
                    rect = this.DrawCommand(g, KairoText.LT("下次"), left + 0x8b, top + 0x25, 2, this.select_ == 1, 10, this.select_ == 1);
                    GameView.AddTouch(g, 3, rect[0], rect[1], rect[2], rect[3], 0x20001, TouchOption.Create().Margin(10, 20, 15, 15));
                }
            }
            else if (this.type_ == TYPE_NEW_FRIEND_BONUS2)
            {
                // Report for one new friend. It shows a single PLAY_NEW_FRIEND_BONUS ticket amount
                // and friend_'s name, on the PLAY_BONUS2 timeline.
                if (isJp)
                {
                    g.SetRenderMode(1, 0x30, 0xcf);
                    g.SetColor(COLOR_BLACK);
                    int originX = g.GetOriginX();
                    int originY = g.GetOriginY();
                    g.SetOrigin(0, 0);
                    g.FillRect((float)GameForm.VIEW_X, (float)GameForm.VIEW_Y, (float)GameForm.VIEW_W, (float)GameForm.VIEW_H);
                    g.SetOrigin(originX, originY);
                    g.SetRenderMode(0, 0xff, 0);
                }
                string title = KairoText.LT("报告");
                int flags = MyFormBase.WNDFLAG_BOX;
                int[] rect = DrawWindow(g, 0xd6, 0x76, title, 6, 4, 7, flags);
                friendResource.seb[RESFRIEND_SEB_FOUNDATION].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 4), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 6), friendResource.img, 0, -1);
                int startFrame = 0x1e;
                int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 0x2e;
                int y = rect[MyFormBase.WNDRET_BOX_TOP] + 70;
                int animFrame = 0;
                if (this.frame_ >= startFrame)
                {
                    animFrame = this.frame_;
                }
                int maxFrame = friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].GetMaxFrame();
                friendResource.seb[RESFRIEND_SEB_JUMP_ASSIST01].DrawFrame(g, (float)x, (float)y, friendResource.img, animFrame % maxFrame, -1);
                x = rect[MyFormBase.WNDRET_BOX_LEFT] + 14;
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 15;
                friendResource.DrawSeb(g, (float)x, (float)y, RESFRIEND_SEB_TICKET);
                DrawNumImage(g, RESFRIEND_SEB_NUM_TICKET, this.friendData_.PLAY_NEW_FRIEND_BONUS, (x + 0x15) + 7, y + 3, 0, 2);
                friendResource.seb[RESFRIEND_SEB_GET].DrawFrame(g, (float)(x + 0x27), (float)(y + 3), friendResource.img, 0, -1);
                if ((this.frame_ >= startFrame) && (this.frame_ < (startFrame + 0x10)))
                {
                    animFrame = (this.frame_ - startFrame) / 4;
                    friendResource.seb[RESFRIEND_SEB_EFFECT00].DrawFrame(g, (float)(x + 8), (float)(y + 8), friendResource.img, animFrame, -1);
                    if (this.frame_ == startFrame)
                    {
                        apdat_.PlaySe(0x1a);
                    }
                }
                friendResource.seb[RESFRIEND_SEB_EXCLAMATION_MARK00].DrawFrame(g, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 0x5e), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 13), friendResource.img, 0, -1);
                g.SetColor(COLOR_AQUA);
                g.DrawString(LF("10,,+1"), KairoText.LT("好友奖励GET"), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 120), (float)(rect[MyFormBase.WNDRET_BOX_TOP] + 0x13), 1);
                y = rect[MyFormBase.WNDRET_BOX_TOP] + 0x29;
                int clipHeight = this.frame_;
                if (clipHeight > (240 - y))
                {
                    clipHeight = 240 - y;
                }
                g.SetClip(0f, (float)y, 240f, (float)clipHeight);
                string dialog = KairoText.LT("<co=0,128,255><0></co><br>成为了好友！");
                dialog = StringUtil.Replace(dialog, SecureString.ToString(this.friend_.name_));
                TextLayout.Draw(g, dialog, rect[MyFormBase.WNDRET_BOX_LEFT] + 0x58, y, 120f, 30f, COLOR_BLACK, 4, MyFormBase.Jp() ? 1 : 2);
                g.ClearClip();
                if (this.frame_ >= PLAY_BONUS2_END_FRAME)
                {
                    apdat_.resCom_.seb[8].Draw(g, (float)(rect[MyFormBase.WNDRET_RIGHT] - 0x11), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 14), apdat_.resCom_.img, -1);
                }
                GameView.AddTouch(2);
            }
        }

        public override bool Resume()
        {
            return base.Resume();
        }

        public override bool Finish()
        {
            base.Finish();
            return true;
        }

        /// <summary>
        /// Masking with -65536 (0xFFFF0000) drops the low 16 bits, so 0x20003 and 0x20000 both
        /// answer select_, and 0x3e80001 answers select2_. Any other group is passed to the base
        /// with the masked type.
        /// </summary>
        public override int GetTouchValue(int type, int index)
        {
            type = type & -65536;
            switch (type)
            {
                case 0x20000:
                    return this.select_;

                case 0x3e80000:
                    return this.select2_;
            }
            return base.GetTouchValue(type, index);
        }

        /// <summary>
        /// Writes the cursor for the masked group. On the friend list a value of 5 or more is
        /// split: select_ is pinned to 5 and select2_ gets value-5, so 6 gives select_ 5 and
        /// select2_ 1, the second footer button. Other groups go to the base.
        /// </summary>
        public override void SetTouchValue(int type, int value)
        {
            type = type & -65536;
            switch (type)
            {
                case 0x20000:
                    this.select_ = value;
                    if ((this.type_ == TYPE_FRIEND_LIST) && (value >= 5))
                    {
                        this.select2_ = value - 5;
                        this.select_ = 5;
                    }
                    break;
                case 0x3e80000:

                    this.select2_ = value;

                    break;

                default:

                    base.SetTouchValue(type, value);
                    break;
            }
        }

        /// <summary>
        /// Returns true for every event without inspecting it.
        /// </summary>
        public override bool OnTouchEvent(TouchEvent e)
        {
            return true;
        }

        /// <summary>
        /// Shorter overloads that default anchor to 0 and margin to 1. All three end in
        /// apdat_.DrawCommand, which receives this form and loopCounter_ and returns the button
        /// rectangle.
        /// </summary>
        public int[] DrawCommand(Graphics g, string str, int x, int y, bool active, bool cursor)
        {
            return this.DrawCommand(g, str, x, y, 0, active, 1, cursor);
        }

        public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, bool cursor)
        {
            return this.DrawCommand(g, str, x, y, anchor, active, 1, cursor);
        }

        public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor)
        {
            return apdat_.DrawCommand(g, str, x, y, anchor, active, margin, cursor, this, this.loopCounter_);
        }

        /// <summary>
        /// Takes indexes into AppData.softLabels_ rather than label objects, and leaves the two
        /// other label slots null.
        /// </summary>
        public void SetSoftLabel(int left, int right)
        {
            base.SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[right], null, null);
        }

        public static void DrawLine(Graphics g, int x1, int y1, int x2, int y2, int color)
        {
            g.SetColor(color);
            g.DrawLine((float)x1, (float)y1, (float)x2, (float)y2, 1f);
        }

        /// <summary>
        /// Draws a 1-px segment from each x to x+1 in steps of 3, running from y1 to y2. For x1=0
        /// and x2=7 the segments start at 0, 3 and 6.
        /// </summary>
        public static void DrawDotLine(Graphics g, int x1, int y1, int x2, int y2, int color)
        {
            g.SetColor(color);
            for (int i = x1; i < x2; i += 3)
            {
                g.DrawLine((float)i, (float)y1, (float)(i + 1), (float)y2, 1f);
            }
        }

        public static void DrawRect(Graphics g, int x, int y, int width, int height, int color)
        {
            g.SetColor(color);
            g.DrawRect((float)x, (float)y, (float)width, (float)height);
        }

        /// <summary>
        /// Two nested outlines, the second 1 px inside the first and 2 px smaller in each
        /// dimension.
        /// </summary>
        public static void DrawRect2(Graphics g, int x, int y, int width, int height, int color1, int color2)
        {
            g.SetColor(color1);
            g.DrawRect((float)x, (float)y, (float)width, (float)height);
            g.SetColor(color2);
            g.DrawRect((float)(x + 1), (float)(y + 1), (float)(width - 2), (float)(height - 2));
        }

        public static void DrawRect3(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
        {
            g.SetColor(color1);
            g.DrawRect((float)x, (float)y, (float)width, (float)height);
            g.SetColor(color2);
            g.DrawRect((float)(x + 1), (float)(y + 1), (float)(width - 2), (float)(height - 2));
            g.SetColor(color3);
            g.DrawRect((float)(x + 2), (float)(y + 2), (float)(width - 4), (float)(height - 4));
        }

        public static void FillRect(Graphics g, int x, int y, int width, int height, int color)
        {
            g.SetColor(color);
            g.FillRect((float)x, (float)y, (float)width, (float)height);
        }

        /// <summary>
        /// A framed box: an outline passed width-1 and height-1, then a fill inset by 1 px and 2 px
        /// smaller. The fill colour comes second.
        /// </summary>
        public static void FillRect2(Graphics g, int x, int y, int width, int height, int color1, int color2)
        {
            DrawRect(g, x, y, width - 1, height - 1, color1);
            FillRect(g, x + 1, y + 1, width - 2, height - 2, color2);
        }

        /// <summary>
        /// Two outlines, then a fill inset by 2 px, each step passed a smaller size than the one
        /// before it.
        /// </summary>
        public static void FillRect3(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
        {
            DrawRect(g, x, y, width - 1, height - 1, color1);
            DrawRect(g, x + 1, y + 1, width - 3, height - 3, color2);
            FillRect(g, x + 2, y + 2, width - 4, height - 4, color3);
        }

        /// <summary>
        /// Three outlines and a fill. The sizes passed shrink by 1, 3, 5 and then 6 pixels as the
        /// inset grows from 0 to 3.
        /// </summary>
        public static void FillRect4(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3, int color4)
        {
            DrawRect(g, x, y, width - 1, height - 1, color1);
            DrawRect(g, x + 1, y + 1, width - 3, height - 3, color2);
            DrawRect(g, x + 2, y + 2, width - 5, height - 5, color3);
            FillRect(g, x + 3, y + 3, width - 6, height - 6, color4);
        }

        /// <summary>
        /// Outline, then color2 lines along the inner bottom and right edges as a shadow, then a
        /// fill. The fill spans width-3 starting at x+1, so its last column is x+width-3, leaving
        /// x+width-2 for the shadow line.
        /// </summary>
        public static void FillRectShadow(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
        {
            DrawRect(g, x, y, width - 1, height - 1, color1);
            DrawLine(g, x + 1, y + (height - 2), x + (width - 2), y + (height - 2), color2);
            DrawLine(g, x + (width - 2), y + 1, x + (width - 2), y + (height - 2), color2);
            FillRect(g, x + 1, y + 1, width - 3, height - 3, color3);
        }

        /// <summary>
        /// Horizontal band with a 1-px color1 line at the top and bottom and color2 between them.
        /// </summary>
        public static void DrawObi(Graphics g, int x, int y, int width, int height, int color1, int color2)
        {
            FillRect(g, x, y, width, 1, color1);
            FillRect(g, x, y + 1, width, height - 2, color2);
            FillRect(g, x, y + height - 1, width, 1, color1);
        }

        /// <summary>
        /// Vertical gradient drawn in bands 4 px high. Each colour moves by (end-start)/(h/4+1) per
        /// band and is clamped to 0–255. Starting sy pixels into the gradient advances the colour
        /// by sy/4 steps. Example from name entry: h 124 gives divisor 32, red 1→107 steps by
        /// 3.3125, blue stays 255, and 31 full bands are drawn.
        /// </summary>
        public static void DrawGradation(Graphics g, int dx, int dy, int sx, int sy, int w, int h, int sr, int sg, int sb, int dr, int dg, int db)
        {
            // A zero or negative size draws nothing and avoids an empty loop.
            if ((w <= 0) || (h <= 0))
            {
                return;
            }
            int x = dx;
            int y = dy;
            int right = dx + w;
            int bottom = dy + h;
            double stepR = (dr - sr) / ((double) ((h / 4) + 1));
            double stepG = (dg - sg) / ((double) ((h / 4) + 1));
            double stepB = (db - sb) / ((double) ((h / 4) + 1));
            double red = sr + (((double) (sy / 4)) * stepR);
            double green = sg + (((double) (sy / 4)) * stepG);
            double blue = sb + (((double) (sy / 4)) * stepB);
            while (y < bottom)
            {
                red = (red > 255.0) ? 255.0 : red;
                red = (red < 0.0) ? 0.0 : red;
                green = (green > 255.0) ? 255.0 : green;
                green = (green < 0.0) ? 0.0 : green;
                blue = (blue > 255.0) ? 255.0 : blue;
                blue = (blue < 0.0) ? 0.0 : blue;
                g.SetColor(Graphics.GetColorOfRGB((int) red, (int) green, (int) blue));
                int lineHeight = 0;
                // The first band is shortened to sy%4 when sy is not a multiple of 4. The last
                // band is cut to whatever height remains, and every other band is 4 px.
                if ((y == dy) && ((sy % 4) != 0))
                {
                    lineHeight = sy % 4;
                }
                else if ((y + 4) > bottom)
                {
                    lineHeight = bottom - y;
                }
                else
                {
                    lineHeight = 4;
                }
                g.FillRect((float) x, (float) y, (float) w, (float) lineHeight);
                y += lineHeight;
                red += stepR;
                green += stepG;
                blue += stepB;
            }
        }

        /// <summary>
        /// Layered strip whose parts appear only once height allows them. For height 66: rows 0–4
        /// color1, row 5 color2, rows 6–59 color3, row 60 color2, rows 61–65 color1. At height 6
        /// only the two color1 bands are drawn, and they overlap.
        /// </summary>
        public static void DrawBonusObi(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
        {
            if (height > 5)
            {
                FillRect(g, x, y, width, 5, color1);
            }
            if (height > 6)
            {
                FillRect(g, x, y + 5, width, 1, color2);
            }
            if (height > 12)
            {
                FillRect(g, x, y + 6, width, height - 12, color3);
            }
            if (height > 6)
            {
                FillRect(g, x, (y + height) - 6, width, 1, color2);
            }
            if (height > 5)
            {
                FillRect(g, x, (y + height) - 5, width, 5, color1);
            }
        }

        /// <summary>
        /// Overloads defaulting padding to 0 and anchor to 1, ending in the full version below.
        /// </summary>
        public void DrawNumImage(Graphics g, int seb, long value, int x, int y)
        {
            this.DrawNumImage(g, seb, value, x, y, 0, 1);
        }

        public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int padding)
        {
            this.DrawNumImage(g, seb, value, x, y, padding, 1);
        }

        /// <summary>
        /// Draws a signed number as sprite frames from resFriend_, one frame per digit, using frame
        /// 0's width and height as the digit cell. The anchor bits shift the start: 2 centres and 4
        /// right-aligns horizontally, while 0x20 centres and 0x40 bottom-aligns vertically.
        /// </summary>
        public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int padding, int anchor)
        {
            ResourceManager manager = resFriend_;
            int[] sprite = manager.seb[seb].GetSprite(0, 0);
            int digitWidth = sprite[4];
            int digitHeight = sprite[5];
            bool negative = value < 0L;
            if (value < 0L)
            {
                value *= -1L;
            }
            long digits = 1L;
            long divisor = 1L;
            // Counts digits and finds the leading divisor. For 305 the loop runs twice, giving
            // digits 3 and divisor 100. For 0 it does not run, giving 1 digit, and frame 0 is
            // drawn.
            for (long i = value; (i / 10L) > 0L; i /= 10L)
            {
                divisor *= 10L;
                digits += 1L;
            }
            long totalWidth = digits;
            if (negative)
            {
                totalWidth += 1L;
            }
            // Total width counts a minus sign as one extra cell, with padding between cells but
            // not after the last. For -305 with 8-px digits and padding 0 it is 32, so anchor 2
            // moves x left by 16.
            totalWidth = (totalWidth * (digitWidth + padding)) - padding;
            if ((anchor & 2) != 0)
            {
                x -= ((int) totalWidth) / 2;
            }
            else if ((anchor & 4) != 0)
            {
                x -= (int) totalWidth;
            }
            if ((anchor & 0x20) != 0)
            {
                y -= digitHeight / 2;
            }
            else if ((anchor & 0x40) != 0)
            {
                y -= digitHeight;
            }
            // A minus sign is drawn as frame 0x2d only when the set has more than that many
            // frames. Otherwise a dash string is drawn in black over a white copy offset by 1 px.
            if (negative)
            {
                if (0x2d < manager.seb[seb].GetMaxFrame())
                {
                    manager.seb[seb].DrawFrame(g, (float)x, (float)y, manager.img, 0x2d, -1);
                }
                else
                {
                    g.SetColor(COLOR_WHITE);
                    g.DrawString("-", (float)(x + 1), (float)(y + 1));
                    g.SetColor(COLOR_BLACK);
                    g.DrawString("-", (float)x, (float)y);
                }
                x += digitWidth + padding;
            }
            long rest = value;
            // Takes digits from the left: 305 draws 305/100=3, then the remainder 5 over 10 gives
            // 0, then 5 over 1 gives 5, each one cell to the right.
            for (int j = 0; j < digits; j++)
            {
                manager.seb[seb].DrawFrame(g, (float)x, (float)y, manager.img, (int) (rest / divisor), -1);
                rest %= divisor;
                divisor /= 10L;
                x += digitWidth + padding;
            }
        }

        public FormBase MakeErrorDialog()
        {
            return this.MakeErrorDialog(null, null);
        }

        /// <summary>
        /// A null or empty msg falls back to the standard connection text. &lt;friend_max&gt;
        /// becomes FRIEND_MAX, args fill the remaining placeholders, and | separators are removed.
        /// If splitting on &amp; gives one part, a plain dialog is returned; otherwise the first
        /// two parts go to MakeErrorMsgForm as main text and subline, and any further parts are
        /// ignored.
        /// </summary>
        public FormBase MakeErrorDialog(string msg, string args)
        {
            if ((msg == null) || (StringEx.Length(msg) == 0))
            {
                msg = KairoText.LT("无法通信。|请确认设定，|过一段时间后再挑战。");
            }
            msg = StringUtil.Replace(msg, "<friend_max>", JString.ValueOf(this.friendData_.FRIEND_MAX));
            if (args != null)
            {
                msg = StringUtil.Replace(msg, args);
            }
            msg = StringUtil.Replace(msg, "|", string.Empty);
            string[] parts = StringUtil.Split(msg, "&");
            if (parts.Length == 1)
            {
                return SubForm.MakeDialog(parts[0]);
            }
            return MakeErrorMsgForm(parts[0], parts[1]);
        }

        /// <summary>
        /// Draws a 150×53 card for the current random friend, centred on center with its top at
        /// top, and returns left, top, width and height in the shared result array. It returns null
        /// without drawing when the resource cannot be loaded or no random friend exists.
        /// LoadResource returns at once after the first successful load.
        /// </summary>
        public static int[] DrawRandomFriend(Graphics g, int center, int top)
        {
            LoadResource();
            FriendData friendData = MyFriend.GetInstance();
            if ((resFriend_ == null) || !friendData.ExistRandomFriend())
            {
                return null;
            }
            Friend randomFriend = friendData.GetRandomFriend();
            int width = 150;
            int height = 0x35;
            int left = center - (width / 2);
            int boxTop = top;
            g.SetRenderMode(1, 200, 0x37);
            DrawGradation(g, left + 1, boxTop + 1, 0, 0, width - 2, height - 2, 0x63, 0x54, 0x95, 0x9f, 0x80, 0xba);
            g.SetRenderMode(0, 0xff, 0);
            g.SetColor(0x5c, 50, 0x68);
            // The outline is passed width-2 and height-2 and sits over the gradient, which was
            // drawn 1 px inside.
            g.DrawRect((float)left, (float)boxTop, (float)(width - 2), (float)(height - 2));
            g.SetColor(COLOR_WHITE);
            string s = KairoText.LT("<0>", SecureString.ToString(randomFriend.name_));
            g.DrawString(s, (float)center, (float)(boxTop + 4), 2);
            string text = KairoText.LT("游戏时间 <0>小时<1>分", (randomFriend.minute_.Get() / 60) + "\t" + (randomFriend.minute_.Get() % 60));
            g.DrawString(text, (float)center, (float)(boxTop + 20), 2);
            g.SetColor(Graphics.GetColorOfRGB(0x55, 50, 0x10));
            g.DrawStringBold(KairoText.LT("申请"), (float)center, (float)(boxTop + 0x25), Graphics.GetColorOfRGB(0xff, 0xf6, 0xde), 2);
            resFriend_.seb[RESFRIEND_SEB_STUDENT].DrawFrame(g, (float)(left + 4), (float)(boxTop + 50), resFriend_.img, 2, -1);
            resFriend_.seb[RESFRIEND_SEB_STUDENT].DrawFrame(g, (float)(left + 0x81), (float)(boxTop + 50), resFriend_.img, 1, -1);
            resFriend_.seb[RESFRIEND_SEB_TRIAL].DrawFrame(g, (float)(left + 0x2a), (float)(boxTop - 11), resFriend_.img, 0, -1);
            drawRandomFriend_result[0] = left;
            drawRandomFriend_result[1] = boxTop;
            drawRandomFriend_result[2] = width;
            drawRandomFriend_result[3] = height;
            return drawRandomFriend_result;
        }
        /// <summary>
        /// Defers to the base implementation unchanged.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
