// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). A Google Play
// receipt is valid when its signature checks out against the Google Play public key and it names
// this app; a validator given no key cannot validate and throws IAPSecurityException, as for an
// invalid receipt. Apple receipts are not read here.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException (string message) : base (message)
		{
		}
	}

	public enum GooglePurchaseState
	{
		Purchased = 0,
		Cancelled = 1,
		Refunded = 2
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }

		internal GooglePlayReceipt (string productID, string transactionID, DateTime purchaseDate, GooglePurchaseState purchaseState)
		{
			this.productID = productID;
			this.transactionID = transactionID;
			this.purchaseDate = purchaseDate;
			this.purchaseState = purchaseState;
		}
	}

	public class CrossPlatformValidator
	{
		readonly byte[] googlePublicKey;
		readonly string appBundleId;

		public CrossPlatformValidator (byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			this.googlePublicKey = googlePublicKey;
			this.appBundleId = appBundleId;
		}

		// unityIAPReceipt: {"Store":"GooglePlay","TransactionID":..., "Payload":"{\"json\":...,\"signature\":...}"}
		public IPurchaseReceipt[] Validate (string unityIAPReceipt)
		{
			if (googlePublicKey == null || googlePublicKey.Length == 0)
				throw new IAPSecurityException ("No store key to validate the receipt with");
			try {
				JsonElement receipt = JsonDocument.Parse (unityIAPReceipt).RootElement;
				if (receipt.GetProperty ("Store").GetString () != "GooglePlay")
					throw new IAPSecurityException ("Receipts of this store are not validated here");

				JsonElement payload = JsonDocument.Parse (receipt.GetProperty ("Payload").GetString ()).RootElement;
				string json = payload.GetProperty ("json").GetString ();
				byte[] signature = Convert.FromBase64String (payload.GetProperty ("signature").GetString ());
				using (RSA rsa = RSA.Create ()) {
					rsa.ImportSubjectPublicKeyInfo (googlePublicKey, out _);
					if (!rsa.VerifyData (Encoding.UTF8.GetBytes (json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
						throw new IAPSecurityException ("The receipt's signature is invalid");
				}

				JsonElement purchase = JsonDocument.Parse (json).RootElement;
				if (purchase.GetProperty ("packageName").GetString () != appBundleId)
					throw new IAPSecurityException ("The receipt is for another app");
				return new IPurchaseReceipt[] {
					new GooglePlayReceipt (
						purchase.GetProperty ("productId").GetString (),
						purchase.GetProperty ("orderId").GetString (),
						DateTimeOffset.FromUnixTimeMilliseconds (purchase.GetProperty ("purchaseTime").GetInt64 ()).UtcDateTime,
						(GooglePurchaseState)purchase.GetProperty ("purchaseState").GetInt32 ())
				};
			} catch (IAPSecurityException) {
				throw;
			} catch (Exception e) {
				throw new IAPSecurityException ("The receipt cannot be read: " + e.Message);
			}
		}
	}

	// The store keys that the validator is built with are hidden data of the app; none is held here.
	public static class GooglePlayTangle
	{
		public static byte[] Data ()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data ()
		{
			return new byte[0];
		}
	}
}
