/*
 * Exception whose Message property returns the text given to its constructor, not the base
 * message.
 */
using System;

namespace TeltaTro.MelsaNex.Mws
{
  internal class MWSXmlException : Exception
  {
    private readonly String _mErrormessage;

    public MWSXmlException(String message)
    {
      _mErrormessage = message;
    }

    public override String Message
    {
      get { return _mErrormessage; }
    }
  }
}
