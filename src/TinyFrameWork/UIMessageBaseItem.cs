/*
 * Abstract base for message rows. It keeps the MessageInfo given to InitItem and exposes read-only
 * id and date getters, and each subclass overrides InitItem to fill its own labels after calling
 * this one.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public abstract class UIMessageBaseItem : MonoBehaviour
    {

        protected string _msgID;
        protected int _date;

        /// <summary>
        /// Starts as an empty record, so code that reads it before InitItem still finds an object.
        /// </summary>
        protected MessageInfo _msgData = new MessageInfo();

        public string msgID
        {
            get
            {
                return _msgID;
            }
        }

        public int date
        {
            get
            {
                return _date;
            }
        }

        void Awake()
        {

        }

        void OnEnable()
        {

        }

        public virtual void InitItem(MessageInfo inf)
        {
            _msgData = inf;

        }

        void OnDisable()
        {

        }
    }

}
