/*
 * Allocates a native base when constructed and frees it from the finalizer, then clears the
 * pointer.
 */
using System;

namespace DRAMEVAN.Tools.Crypto
{
	public partial class CryptoService : IDisposable
	{
		public unsafe CryptoService()
		{
			m_Base = Module1.CreateBase();
		}

		~CryptoService()
		{
			Cleanup();
		}

		private unsafe void Cleanup()
		{
			Module1.FreeBase(m_Base);
			m_Base = null;
		}
	}
}
