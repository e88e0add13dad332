// Stand-in for the VISA COM interop layer: a message-based session on a loopback instrument, with its
// attributes, locking, I/O and service-request events. The sessions of each interface derive from it.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ivi.Visa.Interop
{
    public class Session : IMessage, IEventManager
    {
        private LoopbackInstrument m_instrument;
        private string m_resourceName;
        private short m_interfaceType;
        private short m_interfaceNumber;
        private int m_timeout = 2000;
        private int m_lastStatus;
        private byte m_terminationCharacter = (byte)'\n';
        private bool m_terminationCharacterEnabled;
        private bool m_sendEndEnabled = true;
        private IEventHandler m_handler;
        private int m_userHandle;
        private bool m_serviceRequestEnabled;

        internal Session(string resourceName, short interfaceType, short interfaceNumber)
        {
            m_resourceName = resourceName;
            m_interfaceType = interfaceType;
            m_interfaceNumber = interfaceNumber;
        }

        // Attaches the session to the instrument of its name and, with EXCLUSIVE_LOCK, locks it,
        // waiting up to openTimeout ms for another session's lock.
        internal void Open(AccessMode mode, int openTimeout)
        {
            m_instrument = LoopbackInstrument.Attach(m_resourceName, this);
            if (mode == AccessMode.EXCLUSIVE_LOCK)
            {
                try
                {
                    m_instrument.Lock(this, openTimeout, VisaError.ErrorResourceLocked);
                }
                catch (COMException)
                {
                    Close();
                    throw;
                }
            }
        }

        internal LoopbackInstrument Instrument
        {
            get { return m_instrument; }
        }

        public short HardwareInterfaceNumber
        {
            get { return m_interfaceNumber; }
        }

        public string ResourceName
        {
            get { return m_resourceName; }
        }

        public short HardwareInterfaceType
        {
            get { return m_interfaceType; }
        }

        public AccessMode LockState
        {
            get { return m_instrument.IsLockedBy(this) ? AccessMode.EXCLUSIVE_LOCK : AccessMode.NO_LOCK; }
        }

        public int Timeout
        {
            get { return m_timeout; }
            set { m_timeout = value; }
        }

        public int LastStatus
        {
            get { return m_lastStatus; }
        }

        public byte TerminationCharacter
        {
            get { return m_terminationCharacter; }
            set { m_terminationCharacter = value; }
        }

        public bool TerminationCharacterEnabled
        {
            get { return m_terminationCharacterEnabled; }
            set { m_terminationCharacterEnabled = value; }
        }

        public bool SendEndEnabled
        {
            get { return m_sendEndEnabled; }
            set { m_sendEndEnabled = value; }
        }

        /// <summary>
        /// The lock type and requested key are ignored in this stub, so a shared lock request is
        /// handled like any other lock, while VISA grants a shared lock with an access key when
        /// asked.
        /// </summary>
        public void LockRsrc(AccessMode type, int lockTimeout, string requestedKey)
        {
            m_instrument.Lock(this, lockTimeout, VisaError.ErrorTimeout);
        }

        public void UnlockRsrc()
        {
            m_instrument.Unlock(this);
        }

        /// <summary>
        /// The protocol argument is ignored in this stub, whereas VISA uses it to choose how the
        /// trigger is sent.
        /// </summary>
        public void AssertTrigger(TriggerProtocol protocol)
        {
            m_instrument.Trigger(this);
        }

        public void Clear()
        {
            m_instrument.Clear(this);
        }

        public short ReadSTB()
        {
            return m_instrument.ReadStatusByte(this);
        }

        public byte[] Read(int count)
        {
            try
            {
                return m_instrument.Read(this, count, m_terminationCharacterEnabled, m_terminationCharacter, m_timeout, out m_lastStatus);
            }
            catch (COMException ex)
            {
                m_lastStatus = ex.ErrorCode;
                throw;
            }
        }

        public int Write(ref byte[] buffer, int count)
        {
            try
            {
                int written = m_instrument.Write(this, buffer, count, m_sendEndEnabled);
                m_lastStatus = 0;
                return written;
            }
            catch (COMException ex)
            {
                m_lastStatus = ex.ErrorCode;
                throw;
            }
        }

        public void Close()
        {
            m_handler = null;
            m_instrument.Detach(this);
        }

        /// <summary>
        /// The event type is ignored and a new handler replaces the old one in this stub, while
        /// VISA can keep several handlers for one session and event type.
        /// </summary>
        public void InstallHandler(EventType type, IEventHandler handler, int userHandle, int customEventType)
        {
            m_handler = handler;
            m_userHandle = userHandle;
        }

        public void UninstallHandler(EventType type, int userHandle, int customEventType)
        {
            m_handler = null;
        }

        public void EnableEvent(EventType type, EventMechanism mechanism, int customEventType)
        {
            m_serviceRequestEnabled = true;
        }

        public void DisableEvent(EventType type, EventMechanism mechanism, int customEventType)
        {
            m_serviceRequestEnabled = false;
        }

        public void DiscardEvents(EventType type, EventMechanism mechanism, int customEventType)
        {
            // Events go to the handler as they come, so none is queued here to be discarded.
        }

        // Calls the handler on another thread, as a VISA callback comes.
        internal void OnServiceRequest()
        {
            if (m_handler != null && m_serviceRequestEnabled)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(DeliverServiceRequest), m_handler);
            }
        }

        private void DeliverServiceRequest(object handler)
        {
            // Skipped when the handler was disabled or uninstalled since the request.
            if (handler != m_handler || !m_serviceRequestEnabled)
            {
                return;
            }

            try
            {
                ((IEventHandler)handler).HandleEvent(this, new ServiceRequestEvent(), m_userHandle);
            }
            catch (Exception)
            {
                // A callback's exception goes back to the VISA layer, which drops it.
            }
        }

        private sealed class ServiceRequestEvent : IEvent
        {
            public EventType type
            {
                get { return EventType.EVENT_SERVICE_REQ; }
            }
        }
    }
}
