// Stand-in for the native crypto provider that the C++/CLI wrapper DRAMEVAN.Tools.Crypto was linked against.
// The provider (a Windows CSP with GOST algorithms) can't be had here: every engine entry point fails and leaves
// "no provider" as the engine's last error, which CryptoService reports through GetLastErrorMessage.
// Compiled into DRAMEVAN.Tools.Crypto's project (the entry points are internal to that assembly).
using System;
using System.Runtime.InteropServices;
using DRAMEVAN.Tools.Crypto;

/// <summary>The native engine a CryptoService holds; it keeps the last error of the calls made on it.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct CryptoBase
{
    public int LastError;
}

internal static unsafe class Module1
{
    internal const int NoProvider = 1;

    internal static CryptoBase* CreateBase()
    {
        var p = (CryptoBase*)Marshal.AllocHGlobal(sizeof(CryptoBase));
        p->LastError = 0;
        return p;
    }

    internal static void FreeBase(CryptoBase* p)
    {
        if (p != null)
            Marshal.FreeHGlobal((IntPtr)p);
    }

    private static T Fail<T>(CryptoBase* p, T result)
    {
        p->LastError = NoProvider;
        return result;
    }

    // GetLastErrorMessage, GetPersonalCertName
    internal static string adz(CryptoBase* p) => p->LastError == NoProvider ? "No native crypto provider is installed on this machine." : string.Empty;
    internal static string aea(CryptoBase* p) => Fail(p, (string)null);

    // sign, co-sign
    internal static bool aeb(CryptoBase* p, string certName, string dataFile, string signFile, bool detached) => Fail(p, false);
    internal static bool aed(CryptoBase* p, string certName, string oldSignFile, string newSignFile) => Fail(p, false);
    internal static byte[] aee(CryptoBase* p, string certName, byte[] sign) => Fail(p, (byte[])null);
    internal static bool aef(CryptoBase* p, string certName, string oldSignFile, string newSignFile, string dataFile) => Fail(p, false);
    internal static byte[] aeg(CryptoBase* p, string certName, byte[] oldSign, byte[] data) => Fail(p, (byte[])null);

    // verify
    internal static CSignature[] aeh(CryptoBase* p, string sgnFile) => Fail(p, new CSignature[0]);
    internal static CSignature[] aej(CryptoBase* p, byte[] sign) => Fail(p, new CSignature[0]);
    internal static CSignature[] aek(CryptoBase* p, string signFile, string dataFile) => Fail(p, new CSignature[0]);
    internal static CSignature[] ael(CryptoBase* p, byte[] sign, byte[] data) => Fail(p, new CSignature[0]);

    // encrypt, decrypt
    internal static bool aem(CryptoBase* p, string dataFile, string encFile, string[] recipients) => Fail(p, false);
    internal static byte[] aen(CryptoBase* p, byte[] buf, string[] recipients) => Fail(p, (byte[])null);
    internal static bool aeo(CryptoBase* p, string encFile, string decFile) => Fail(p, false);
    internal static byte[] aep(CryptoBase* p, byte[] buf) => Fail(p, (byte[])null);

    // CRLs and certificates
    internal static bool aeq(CryptoBase* p, byte[] crl) => Fail(p, false);
    internal static bool aer(CryptoBase* p, byte[] cert, string friendlyName, string storeName) => Fail(p, false);
    internal static CCertificate aes(CryptoBase* p, byte[] cert, string friendlyName, string storeName) => Fail(p, (CCertificate)null);
    internal static string aet(CryptoBase* p, string fileName) => Fail(p, (string)null);
    internal static string[] aeu(CryptoBase* p, string friendlyNamePattern) => Fail(p, (string[])null);
    internal static CCertificate[] aev(CryptoBase* p, string friendlyNamePattern) => Fail(p, (CCertificate[])null);
    internal static string aew(CryptoBase* p, uint errorStatus) => errorStatus == 0 ? "OK" : "0x" + errorStatus.ToString("X8");
    internal static CCertificate[] aex(CryptoBase* p, string name, string storeName) => Fail(p, (CCertificate[])null);
    internal static CCertificate aey(CryptoBase* p, string name) => Fail(p, (CCertificate)null);
    internal static CCertEnhKeyUsage[] afa(CryptoBase* p, string certName) => Fail(p, (CCertEnhKeyUsage[])null);

    // value hooks of the C++/CLI runtime types in NativeInterop: plain copies of the native bytes
    internal static void ajb<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void ajm<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void ajn<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void axj<T>(T* i, T* p) where T : unmanaged { var t = *i; *i = *p; *p = t; }
    internal static void azk<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void azo<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void bdp<T>(T* i, T* p) where T : unmanaged => *i = *p;
    internal static void bdq<T>(T* i) where T : unmanaged => *i = default(T);
}
