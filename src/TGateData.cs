/*
 * Carries an ID, address and port; the bool constructor argument is ignored.
 */
using UnityEngine;

public struct TGateData
{
    public ushort ID;
    public string IPAddress;
    public int Port;

    public TGateData( bool value  )
    {
        ID = 0;
        IPAddress = string.Empty;
        Port = 0;
    }
}
