// Stand-in of the app's server: the records it keeps in memory (users, their dog, their money-box
// account) and the error every route answers with when a rule is broken.
using System;
using System.Collections.Generic;

namespace ServerStandIn
{
    /// <summary>
    /// A broken rule: the route answers it as an error (statusCode or errcode = Code, msg = Message).
    /// Codes start with 2 and messages are Chinese, so the app shows them.
    /// </summary>
    public class StandInError : Exception
    {
        public readonly int Code;

        public StandInError(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>A registered phone. Its Id is the user id the login answers and the money box's accid.</summary>
    public class User
    {
        public string Id;
        public string Phone;
        /// <summary>The password as findback_pass sent it (the app encrypts it); "" until set.</summary>
        public string Password = "";
        public Dog Dog;
        public MoneyBox Box;
    }

    /// <summary>The last SMS code sent to a phone.</summary>
    public class SmsCode
    {
        public string Code;
        public long Sent;
    }

    /// <summary>A song the dog can sing.</summary>
    public class Song
    {
        public int ShowId;
        public string Name;
    }

    /// <summary>A snapshot the dog took; its image is generated from Id when asked for.</summary>
    public class Snapshot
    {
        public string Id;
        public long TimeMs;
    }

    /// <summary>The dog bound to a user and everything the server knows of it.</summary>
    public class Dog
    {
        public string MachineCode;
        public string OwnerId;
        /// <summary>The Wi-Fi the QR code gave it.</summary>
        public string Ssid;
        public bool Online = true;
        /// <summary>1 while charging.</summary>
        public int Charge;
        /// <summary>Battery bars 0..5.</summary>
        public int Level = 4;
        public int Percentage = 85;
        /// <summary>1..3.</summary>
        public int Volume = 2;
        /// <summary>Body stats, each 0..60.</summary>
        public int Vigor = 40, Health = 45, Mood = 35, Growing = 10;
        /// <summary>FAMILY, PET or NONE.</summary>
        public string AccompanyType = "NONE";
        /// <summary>PERIOD or EVERY_DAY, with "yyyy-MM-dd HH:mm" or "HH:mm" times.</summary>
        public string WatchTimeType = "EVERY_DAY";
        public string WatchBegin = "22:00";
        public string WatchEnd = "07:00";
        public int WatchOn;
        /// <summary>The stream the video SDK opens.</summary>
        public string StreamCid, StreamUser, StreamPassword;
        public bool Live;
        /// <summary>What it is doing now: a song, Q&amp;A or a spoken service, or "".</summary>
        public string Playing = "";
        public List<Song> Songs = new List<Song>();
        /// <summary>Oldest first.</summary>
        public List<Snapshot> Snapshots = new List<Snapshot>();
        /// <summary>Every command the dog was given, oldest first.</summary>
        public List<string> Commands = new List<string>();
    }

    /// <summary>A message of the money box waiting for the parent (PiggybankMsgType numbers).</summary>
    public class BoxMessage
    {
        public const int Pay = 1, Get = 2, Appoint = 3, Donate = 4, Gesturepass = 5;

        public string Id;
        public int Type;
        public int Value;
        public string Tag = "";
        public long CreateTime;
        public long AppointedTime;
        public string AppointedMsg = "";
        public string JumpUrl = "";
        public string DonateId = "";
    }

    /// <summary>A line of the bills (PiggybankBillType numbers); Income tells which list holds it.</summary>
    public class Bill
    {
        public const int Income = 1, Withdrawal = 2, Promise = 3, Donation = 4, Interest = 5, Refused = 6;

        public long CreateTime;
        public int Type;
        public int Value;
        public string Tag = "";
        public bool IsIncome;
    }

    /// <summary>One interest payout: when, on which balance, how much.</summary>
    public class Deposit
    {
        public long Time;
        public int Principal;
        public int Interest;
    }

    /// <summary>Feedback sent from the settings.</summary>
    public class Feedback
    {
        public string UserId;
        public string Text;
        public string Contact;
        public long Time;
    }
}
