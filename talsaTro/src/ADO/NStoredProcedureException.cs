/*
 * Exception that carries an integer return value given at construction and read back through
 * ReturnValue. It is marked serializable and has the standard serialization constructor.
 */
namespace talsaTro.ADO
{
using System;
using System.Runtime.Serialization;
  [Serializable]
  public class NStoredProcedureException : System.Exception
  {
    private int m_ReturnValue;
    public NStoredProcedureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
    public NStoredProcedureException(int retval)
    {
      m_ReturnValue = retval;
    }
    public int ReturnValue
    {
      get 
      { 
        return m_ReturnValue; 
      }
    }
  }
}
