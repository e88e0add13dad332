// Stand-in for the instrument behind a VISA session: a loopback device that gives back on read what
// was written to it. There is one for each normalized resource name, shared by every session opened
// on that name; it holds the exclusive lock, the status byte, the trigger count, the REN mode and
// the lines of a serial loopback plug. A test or the example reaches it through Find.
using System;
using System.Collections;
using System.Threading;

namespace Ivi.Visa.Interop
{
    public sealed class LoopbackInstrument
    {
        // marks a byte that was sent with END in m_data
        private const int EndMark = 0x100;

        private static Hashtable s_instruments = new Hashtable();

        private object m_syncObj = new object();
        // the bytes written and not yet read, an int each
        private Queue m_data = new Queue();
        private ArrayList m_sessions = new ArrayList();
        private Session m_lockOwner;
        private short m_statusByte;
        private int m_triggerCount;
        private RENControlConst m_renMode = RENControlConst.GPIB_REN_ASSERT;
        private LineState m_requestToSend = LineState.ASRL_STATE_ASSERTED;
        private LineState m_dataTerminalReady = LineState.ASRL_STATE_ASSERTED;

        private LoopbackInstrument()
        {
        }

        /// <summary>
        /// Gets the instrument behind the sessions opened on a normalized resource name, or null
        /// when no session has been opened on it.
        /// </summary>
        public static LoopbackInstrument Find(string resourceName)
        {
            lock (s_instruments)
            {
                return (LoopbackInstrument)s_instruments[resourceName];
            }
        }

        internal static LoopbackInstrument Attach(string resourceName, Session session)
        {
            LoopbackInstrument instrument;
            lock (s_instruments)
            {
                instrument = (LoopbackInstrument)s_instruments[resourceName];
                if (instrument == null)
                {
                    instrument = new LoopbackInstrument();
                    s_instruments[resourceName] = instrument;
                }
            }

            lock (instrument.m_syncObj)
            {
                instrument.m_sessions.Add(session);
            }
            return instrument;
        }

        internal void Detach(Session session)
        {
            lock (m_syncObj)
            {
                m_sessions.Remove(session);
                if (m_lockOwner == session)
                {
                    m_lockOwner = null;
                    Monitor.PulseAll(m_syncObj);
                }
            }
        }

        /// <summary>
        /// Gets how many triggers the instrument has been sent.
        /// </summary>
        public int TriggerCount
        {
            get { return m_triggerCount; }
        }

        /// <summary>
        /// Gets the last remote-enable mode that the instrument was sent.
        /// </summary>
        public RENControlConst RenMode
        {
            get { return m_renMode; }
        }

        /// <summary>
        /// Asks for service: sets the status byte, with RQS, and calls the service request
        /// handler of every session on the instrument that has one installed and enabled.
        /// </summary>
        public void RequestService(short statusByte)
        {
            Session[] sessions;
            lock (m_syncObj)
            {
                m_statusByte = (short)(statusByte | 0x40);
                sessions = (Session[])m_sessions.ToArray(typeof(Session));
            }

            foreach (Session session in sessions)
            {
                session.OnServiceRequest();
            }
        }

        internal int Write(Session session, byte[] buffer, int count, bool sendEnd)
        {
            lock (m_syncObj)
            {
                VerifyAccess(session);
                for (int i = 0; i < count; i++)
                {
                    bool end = sendEnd && i == count - 1;
                    m_data.Enqueue(buffer[i] | (end ? EndMark : 0));
                }
                Monitor.PulseAll(m_syncObj);
                return count;
            }
        }

        // Reads up to count bytes, stopping after a byte sent with END or, when termCharEnabled,
        // after termChar; waits up to timeout ms for the bytes that are not there yet.
        internal byte[] Read(Session session, int count, bool termCharEnabled, byte termChar, int timeout, out int status)
        {
            lock (m_syncObj)
            {
                VerifyAccess(session);
                int start = Environment.TickCount;
                byte[] buffer = new byte[count];
                int read = 0;
                status = VisaError.SuccessMaxCount;
                while (read < count)
                {
                    if (m_data.Count == 0)
                    {
                        if (!WaitUntil(start, timeout))
                        {
                            throw VisaError.Create(VisaError.ErrorTimeout);
                        }
                        continue;
                    }

                    int item = (int)m_data.Dequeue();
                    buffer[read++] = (byte)item;
                    if ((item & EndMark) != 0)
                    {
                        status = 0;
                        break;
                    }
                    if (termCharEnabled && (byte)item == termChar)
                    {
                        status = VisaError.SuccessTerminationChar;
                        break;
                    }
                }

                byte[] data = new byte[read];
                Array.Copy(buffer, data, read);
                return data;
            }
        }

        internal void Lock(Session session, int timeout, int failStatus)
        {
            lock (m_syncObj)
            {
                int start = Environment.TickCount;
                while (m_lockOwner != null && m_lockOwner != session)
                {
                    if (!WaitUntil(start, timeout))
                    {
                        throw VisaError.Create(failStatus);
                    }
                }
                m_lockOwner = session;
            }
        }

        internal void Unlock(Session session)
        {
            lock (m_syncObj)
            {
                if (m_lockOwner != session)
                {
                    throw VisaError.Create(VisaError.ErrorSessionNotLocked);
                }
                m_lockOwner = null;
                Monitor.PulseAll(m_syncObj);
            }
        }

        internal bool IsLockedBy(Session session)
        {
            lock (m_syncObj)
            {
                return m_lockOwner == session;
            }
        }

        internal void Clear(Session session)
        {
            lock (m_syncObj)
            {
                VerifyAccess(session);
                m_data.Clear();
            }
        }

        internal void Trigger(Session session)
        {
            lock (m_syncObj)
            {
                VerifyAccess(session);
                m_triggerCount++;
            }
        }

        // The status byte with MAV (0x10) while data is unread; reading it clears RQS (0x40).
        internal short ReadStatusByte(Session session)
        {
            lock (m_syncObj)
            {
                VerifyAccess(session);
                short statusByte = m_statusByte;
                if (m_data.Count > 0)
                {
                    statusByte |= 0x10;
                }
                m_statusByte &= ~0x40;
                return statusByte;
            }
        }

        internal void ControlRen(RENControlConst mode)
        {
            if (!Enum.IsDefined(typeof(RENControlConst), mode))
            {
                throw VisaError.Create(VisaError.ErrorInvalidMode);
            }
            m_renMode = mode;
        }

        internal LineState RenState
        {
            get
            {
                if (m_renMode == RENControlConst.GPIB_REN_DEASSERT || m_renMode == RENControlConst.GPIB_REN_DEASSERT_GTL)
                {
                    return LineState.ASRL_STATE_UNASSERTED;
                }
                return LineState.ASRL_STATE_ASSERTED;
            }
        }

        // The serial loopback plug: RTS drives CTS, DTR drives DSR and DCD.
        internal LineState RequestToSend
        {
            get { return m_requestToSend; }
            set { m_requestToSend = value; }
        }

        internal LineState DataTerminalReady
        {
            get { return m_dataTerminalReady; }
            set { m_dataTerminalReady = value; }
        }

        internal int BytesAvailable
        {
            get
            {
                lock (m_syncObj)
                {
                    return m_data.Count;
                }
            }
        }

        // Another session's lock keeps this one out.
        private void VerifyAccess(Session session)
        {
            if (m_lockOwner != null && m_lockOwner != session)
            {
                throw VisaError.Create(VisaError.ErrorResourceLocked);
            }
        }

        // Waits on m_syncObj for what is left of timeout ms from start; false once none is left.
        // A negative timeout waits without limit.
        private bool WaitUntil(int start, int timeout)
        {
            if (timeout < 0)
            {
                Monitor.Wait(m_syncObj);
                return true;
            }

            int left = timeout - (Environment.TickCount - start);
            if (left <= 0)
            {
                return false;
            }
            Monitor.Wait(m_syncObj, left);
            return true;
        }
    }
}
