/*
 * Exposes signing, co-signing, verification, encryption, decryption and certificate-store
 * operations over an unmanaged CryptoBase pointer. Each method passes m_Base and its own arguments
 * to one Module1 call. Results come back as the plain data classes CSignature, CCertificate and
 * CCertEnhKeyUsage. The signing, co-signing, verify, encrypt and decrypt methods and
 * FindCertificates treat false, null or a zero-length array as failure. On failure they throw an
 * Exception whose message is what Module1.adz(m_Base) returns right after the failed call, the
 * same string GetLastErrorMessage gives. The remaining methods return the Module1 result
 * unchecked.
 */
using System;
using System.Runtime.InteropServices;

namespace DRAMEVAN.Tools.Crypto
{
	/// <summary>
	/// One entry in the array the Verify methods return; its fields are filled from the Module1
	/// result.
	/// </summary>
	public class CSignature
	{
		public int errorCode;

		public DateTime timestamp;

		public string certName;
	}

	/// <summary>
	/// Certificate data returned by AddCert2, GetLocalCertificates2, FindCertificates and
	/// FindCertificate; SerialNumber and Hash are raw byte arrays.
	/// </summary>
	public class CCertificate
	{
		public string Name;

		public string Issuer;

		public byte[] SerialNumber;

		public byte[] Hash;

		public uint Status;

		public DateTime NotBefore;

		public DateTime NotAfter;
	}

	public class CCertEnhKeyUsage
	{
		public string Oid;

		public string Name;
	}

	public partial class CryptoService
	{
		/// <summary>
		/// Every method here passes this pointer as the first Module1 argument, and the checked
		/// methods read their failure text back through the same pointer right after the failed
		/// call.
		/// </summary>
		private unsafe CryptoBase* m_Base;

		public unsafe string GetLastErrorMessage()
		{
			return Module1.adz(m_Base);
		}

		public unsafe string GetPersonalCertName()
		{
			return Module1.aea(m_Base);
		}

		/// <summary>
		/// The detached flag is marshalled as a one-byte bool and passed through unchanged; a false
		/// result from Module1.aeb raises the exception.
		/// </summary>
		public unsafe void SignFile(string certName, string dataFile, string signFile, [MarshalAs(UnmanagedType.U1)] bool detached)
		{
			if (!Module1.aeb(m_Base, certName, dataFile, signFile, detached))
			{
				throw new Exception(Module1.adz(m_Base));
			}
		}

		public unsafe void CoSignFile(string certName, string oldSignFile, string newSignFile)
		{
			if (!Module1.aed(m_Base, certName, oldSignFile, newSignFile))
			{
				throw new Exception(Module1.adz(m_Base));
			}
		}

		/// <summary>
		/// Only a null array counts as failure here; any non-null result, even an empty one, is
		/// returned as-is.
		/// </summary>
		public unsafe byte[] CoSignMem(string certName, byte[] sign)
		{
			byte[] array = Module1.aee(m_Base, certName, sign);
			if (array == null)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe void CoSignFileDetached(string certName, string oldSignFile, string newSignFile, string dataFile)
		{
			if (!Module1.aef(m_Base, certName, oldSignFile, newSignFile, dataFile))
			{
				throw new Exception(Module1.adz(m_Base));
			}
		}

		public unsafe byte[] CoSignMemDetached(string certName, byte[] oldSign, byte[] data)
		{
			byte[] array = Module1.aeg(m_Base, certName, oldSign, data);
			if (array == null)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		/// <summary>
		/// Failure is signalled by a zero-length array rather than null, so a successful return
		/// always holds at least one CSignature; the other three Verify methods follow the same
		/// rule.
		/// </summary>
		public unsafe CSignature[] VerifyFile(string sgnFile)
		{
			CSignature[] array = Module1.aeh(m_Base, sgnFile);
			if (array.GetLength(0) == 0)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe CSignature[] VerifyMem(byte[] sign)
		{
			CSignature[] array = Module1.aej(m_Base, sign);
			if (array.GetLength(0) == 0)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe CSignature[] VerifyFileDetached(string signFile, string dataFile)
		{
			CSignature[] array = Module1.aek(m_Base, signFile, dataFile);
			if (array.GetLength(0) == 0)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe CSignature[] VerifyMemDetached(byte[] sign, byte[] data)
		{
			CSignature[] array = Module1.ael(m_Base, sign, data);
			if (array.GetLength(0) == 0)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe void EncryptFileA(string dataFile, string encFile, string[] recipients)
		{
			if (!Module1.aem(m_Base, dataFile, encFile, recipients))
			{
				throw new Exception(Module1.adz(m_Base));
			}
		}

		public unsafe byte[] EncryptMem(byte[] buf, string[] recipients)
		{
			byte[] array = Module1.aen(m_Base, buf, recipients);
			if (array == null)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe void DecryptFileA(string encFile, string decFile)
		{
			if (!Module1.aeo(m_Base, encFile, decFile))
			{
				throw new Exception(Module1.adz(m_Base));
			}
		}

		public unsafe byte[] DecryptMem(byte[] buf)
		{
			byte[] array = Module1.aep(m_Base, buf);
			if (array == null)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		/// <summary>
		/// Unlike the signing calls, a false result is returned to the caller instead of throwing,
		/// so callers must check it themselves.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddCrl(byte[] crl)
		{
			return Module1.aeq(m_Base, crl);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddCert(byte[] cert, string friendlyName, string storeName)
		{
			return Module1.aer(m_Base, cert, friendlyName, storeName);
		}

		public unsafe CCertificate AddCert2(byte[] cert, string friendlyName, string storeName)
		{
			return Module1.aes(m_Base, cert, friendlyName, storeName);
		}

		public unsafe string AddPersonalCertFile(string fileName)
		{
			return Module1.aet(m_Base, fileName);
		}

		public unsafe string[] GetLocalCertificates(string friendlyNamePattern)
		{
			return Module1.aeu(m_Base, friendlyNamePattern);
		}

		public unsafe CCertificate[] GetLocalCertificates2(string friendlyNamePattern)
		{
			return Module1.aev(m_Base, friendlyNamePattern);
		}

		public unsafe string GetSignatureStatusString(uint errorStatus)
		{
			return Module1.aew(m_Base, errorStatus);
		}

		/// <summary>
		/// Only a null array throws; an empty array is returned, and FindCertificate below returns
		/// its result with no check at all.
		/// </summary>
		public unsafe CCertificate[] FindCertificates(string name, string storeName)
		{
			CCertificate[] array = Module1.aex(m_Base, name, storeName);
			if (array == null)
			{
				throw new Exception(Module1.adz(m_Base));
			}
			return array;
		}

		public unsafe CCertificate FindCertificate(string name)
		{
			return Module1.aey(m_Base, name);
		}

		public unsafe CCertEnhKeyUsage[] GetCertEnhancedKeyUsages(string certName)
		{
			return Module1.afa(m_Base, certName);
		}

		/// <summary>
		/// Finalization is suppressed before Cleanup runs, so it stays suppressed even if Cleanup
		/// throws.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Cleanup();
		}
	}
}
