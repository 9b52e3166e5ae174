// Stand-in of the app's server: a user's money-box account (balance, messages, bills, goal,
// interest) and the rules that move its money.
using System;
using System.Collections.Generic;

namespace ServerStandIn
{
    /// <summary>
    /// The money-box account of one user; Accid is the user id. Callers hold ServerState.Sync.
    /// </summary>
    public class MoneyBox
    {
        public string Accid;
        public string Tel;
        /// <summary>The money box's id once it came on line; "" while none.</summary>
        public string PiggybankId = "";
        public string GesturePass = "";
        /// <summary>Percent per term.</summary>
        public int InterestRate;
        /// <summary>1 week, 2 half a month, 3 a month; 0 while not set.</summary>
        public int InterestType;
        /// <summary>1 while interest is paid.</summary>
        public int InterestOpen;
        /// <summary>The least a child may take out.</summary>
        public int LimitValue;
        public int Balance;
        /// <summary>End of the current interest term (Unix seconds), 0 while none.</summary>
        public long Deadline;
        /// <summary>1 while the money box is on line.</summary>
        public int WifiState;
        public int GoalValue;
        public string GoalContent = "";
        public List<BoxMessage> Messages = new List<BoxMessage>();
        public List<Bill> Bills = new List<Bill>();
        public List<Deposit> Stores = new List<Deposit>();
        /// <summary>Set by every change, cleared when the app fetches the account (ask_msg_status).</summary>
        public bool Changed;

        /// <summary>The interest the current term will pay.</summary>
        public int InterestValue
        {
            get { return Balance * InterestRate / 100; }
        }

        /// <summary>1 once the balance reaches the goal, else 0 (also 0 while no goal).</summary>
        public int GoalStatus
        {
            get { return GoalValue > 0 && Balance >= GoalValue ? 1 : 0; }
        }

        /// <summary>
        /// The end of a term of the given type that starts at <paramref name="from"/>, at 20:00 local
        /// time on the day the app names for the payout: the coming Sunday (a week on when that is
        /// already past), the 16th or the 1st of the next month.
        /// </summary>
        public static long TermEnd(long from, int type)
        {
            DateTime t = DateTimeOffset.FromUnixTimeSeconds(from).LocalDateTime;
            DateTime end;
            switch (type)
            {
                case 1: end = t.Date.AddDays((7 - (int)t.DayOfWeek) % 7); break;
                case 2: end = t.Date.AddDays(16 - t.Day).AddMonths(1); break;
                default: end = t.Date.AddDays(1 - t.Day).AddMonths(1); break;
            }
            end = end.AddHours(20);
            return new DateTimeOffset(end > t ? end : end.AddDays(7)).ToUnixTimeSeconds();
        }

        /// <summary>Pays the interest of every term that ended by <paramref name="now"/>.</summary>
        public void Settle(long now, Action<string> print)
        {
            for (int n = 0; n < 120 && InterestOpen == 1 && InterestType >= 1 && InterestType <= 3 && Deadline > 0 && now >= Deadline; n++)
            {
                int principal = Balance;
                int interest = InterestValue;
                Balance += interest;
                Stores.Add(new Deposit { Time = Deadline, Principal = principal, Interest = interest });
                if (interest > 0)
                {
                    AddBill(Bill.Interest, interest, "利息", true, Deadline);
                }
                print("money box " + Accid + ": interest " + interest + " on " + principal + ", balance " + Balance);
                Deadline = TermEnd(Deadline, InterestType);
                Changed = true;
            }
        }

        public void AddBill(int type, int value, string tag, bool income, long time)
        {
            Bills.Add(new Bill { CreateTime = time, Type = type, Value = value, Tag = tag ?? "", IsIncome = income });
            Changed = true;
        }

        /// <summary>The message with this id, or null.</summary>
        public BoxMessage Find(string msgId)
        {
            foreach (BoxMessage m in Messages)
            {
                if (m.Id == msgId)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>The first promise, or null.</summary>
        public BoxMessage Promise()
        {
            foreach (BoxMessage m in Messages)
            {
                if (m.Type == BoxMessage.Appoint)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
