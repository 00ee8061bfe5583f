/*
 * Holds one TCP connection to the Lucene server and sends and receives plain ASCII text over it.
 * The caller connects first, writes a command, reads the reply and then disconnects; the socket
 * and stream fields are shared by these calls, and every failure is logged and turned into a false
 * or empty result instead of an exception.
 */
namespace PrinoVex.ISearch.EMLSearch
{
  using System;
  using System.Text;
  using System.Net.Sockets;

  #region Class - LuceneClient
  internal class LuceneClient
  {
    #region private class data
    private TcpClient clientSocket;
    private NetworkStream serverStream;
    private string m_ClassName;
    #endregion

    #region Constructor
    /*****************************************************************************
 * Summary  - Constructor.
 * ***************************************************************************/
    public LuceneClient()
    {
      clientSocket = null;
      serverStream = null;
      m_ClassName = "LuceneClient";
    }
    #endregion Constructor

    #region Methods
    internal bool ConnectToServer(string p_strServerIp, int p_ServerPortNumber)
    {
      bool bInternalResult = false;

      try
      {
        clientSocket = new TcpClient();

        if (clientSocket != null)
        {
          // Connect blocks until the server accepts or throws; the exception is logged and
          // reported as false.
          clientSocket.Connect(p_strServerIp, p_ServerPortNumber);
          serverStream = clientSocket.GetStream();
          bInternalResult = true;
        }
      }
      catch (System.Exception ex)
      {
        bInternalResult = false;

        MessageClass.ObjLogger.Error(m_ClassName + " - > ConnectToServer() - > " + ex.StackTrace + ex.Message);
      }
      return bInternalResult;
    }

    internal bool WriteToServer(string p_strServerInput)
    {
      bool bInternalResult = false;

      try
      {
        if (clientSocket != null)
        {
          if (serverStream != null)
          {
            // ASCII encoding turns each non-ASCII character into '?', so a path containing "é"
            // reaches the server with "?" in its place.
            System.Text.ASCIIEncoding asen = new System.Text.ASCIIEncoding();
            byte[] ba = asen.GetBytes(p_strServerInput);

            serverStream.Write(ba, 0, ba.Length);
            serverStream.Flush();

            bInternalResult = true;
          }
        }
      }
      catch (System.Exception ex)
      {
        MessageClass.ObjLogger.Error(m_ClassName + " - > WriteToServer() - > " + ex.StackTrace + ex.Message);
      }
      return bInternalResult;
    }

    internal string ReadFromServer()
    {
      string strInternalResult = string.Empty;
      byte[] sBufferArray = null;

      try
      {
        if (clientSocket != null)
        {
          if (serverStream != null)
          {
            sBufferArray = new byte[4098];
            int nBytesRead = 0;

            // Read returns 0 only when the server shuts down its side of the connection, so this
            // loop gathers the whole reply up to that point and blocks while the server keeps the
            // connection open and silent.
            while ((nBytesRead = serverStream.Read(sBufferArray, 0, 4098)) > 0)
            {
              // Each chunk of up to 4098 bytes is decoded on its own and appended; if an exception
              // occurs, the text gathered so far is still returned.
              strInternalResult += System.Text.Encoding.ASCII.GetString(sBufferArray, 0, nBytesRead);
            }
            serverStream.Flush();
          }
        }
      }
      catch (System.Exception ex)
      {
        MessageClass.ObjLogger.Error(m_ClassName + " - > ReadFromServer() - > " + ex.StackTrace + ex.Message);
      }
      return strInternalResult;
    }

    internal bool DisconnectFromServer()
    {
      bool bInternalResult = false;

      try
      {
        // Without a prior successful connect these fields are null, so the call throws, the
        // exception is logged and false is returned.
        serverStream.Close();
        clientSocket.Close();
        serverStream = null;
        clientSocket = null;
        bInternalResult = true;
      }
      catch (System.Exception ex)
      {
        MessageClass.ObjLogger.Error(m_ClassName + " - > DisconnectFromServer() - > " + ex.StackTrace + ex.Message);
      }
      return bInternalResult;
    }
    #endregion Methods
  } // End of class - LuceneClient
  #endregion class - LuceneClient
}
