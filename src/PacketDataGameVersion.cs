/*
 * Holds one version string per platform, plus a table-version pair.
 */
using System;

[Serializable]
public class PacketDataGameVersion
{
    public string android;
    public string ios;
}

[Serializable]
public class PacketDataSpecversion
{
    public string table;
    public int version;
}
