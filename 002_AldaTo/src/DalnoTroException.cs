/*
 * Exception for failures of the reader's native library; it keeps the numeric status in ErrCode,
 * and the one-argument form leaves the default Exception message.
 */
using System;

namespace AldaTo
{
    public class DalnoTroException : Exception
    {
        //----------------
        private long m_errCode;
        public long ErrCode
        {
            get { return this.m_errCode; }
        }
        //-------------------------------------
        public DalnoTroException(long errorCode)
        {
            this.m_errCode = errorCode;
        }
        //-------------------------------------
        public DalnoTroException(string msg, long errorCode)
            : base(msg)
        {
            this.m_errCode = errorCode;
        }
    }
}
