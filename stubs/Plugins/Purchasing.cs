// Stand-in for the Unity IAP store service (UnityEngine.Purchasing): products from the builder, a store that answers unpaid unless a test says otherwise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.Purchasing.Security {
	// The game imports this namespace but uses none of its types; a namespace needs one public type to exist.
	public static class SecurityNamespace { }
}

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
	// The game's listener names it; the store stand-in always initializes, so no reason is ever given.
	public enum InitializationFailureReason { }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreConfiguration { }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>A product's ids in each store: new IDs { { "app.id", GooglePlay.Name }, ... }.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>> {
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition {
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata {
		public string localizedTitle { get; }
		public string localizedDescription { get; }
		public string isoCurrencyCode { get; }
		public decimal localizedPrice { get; }
		internal ProductMetadata(string title, string description, string currencyCode, decimal price) {
			localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; localizedPrice = price;
		}
	}

	public class Product {
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase { get; internal set; }
		internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
	}

	public class ProductCollection {
		readonly Product[] items;
		internal ProductCollection(Product[] items) { this.items = items; }
		public Product[] all => items;
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class ConfigurationBuilder {
		internal readonly List<string> products = new List<string>();
		readonly StoreConfiguration config = new StoreConfiguration();

		ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)config; }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			products.Add(id);
			return this;
		}

		class StoreConfiguration : IGooglePlayConfiguration {
			public void SetPublicKey(string key) { ServiceLog.Say("[IAP] Google Play licence key set"); }
		}
	}

	public static class UnityPurchasing {
		/// <summary>Makes the products the builder names and reports OnInitialized at once.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var products = builder.products.Select(StoreStandIn.MakeProduct).ToArray();
			ServiceLog.Say("[IAP] store ready with " + products.Length + " products: "
				+ string.Join(", ", products.Select(p => p.definition.id + " \"" + p.metadata.localizedTitle + "\" " + p.metadata.localizedPrice + " " + p.metadata.isoCurrencyCode)));
			listener.OnInitialized(new StoreStandIn.Controller(listener, products), new StoreStandIn.Extensions());
		}
	}

	/// <summary>
	/// The store of this machine: nothing can be paid here, so every purchase comes back unpaid
	/// (OnPurchaseFailed, UserCancelled) on the next frame. Only a test's own call to PayForTest(true) makes it pay.
	/// </summary>
	public static class StoreStandIn {
		static bool pay;

		static StoreStandIn() {
			Host.FrameTick += Flush;
			// A fresh "process": the store is unpaid again, no answer is pending.
			Host.Resetting += () => { pay = false; pending.Clear(); };
		}

		/// <summary>For tests only: true makes the next purchases succeed (ProcessPurchase), false makes them unpaid again.</summary>
		public static void PayForTest(bool pay) { StoreStandIn.pay = pay; }

		internal static Product MakeProduct(string id) {
			// The metadata is read off the id: "Stone01" is titled "Stone 01" and costs 1 (its number), in USD.
			string title = Regex.Replace(id.Replace('_', ' ').Replace('.', ' '), "(?<=[A-Za-z])(?=[0-9])|(?<=[a-z])(?=[A-Z])", " ").Trim();
			var number = Regex.Match(id, "[0-9]+");
			decimal price = number.Success ? decimal.Parse(number.Value) : 0m;
			var product = new Product(new ProductDefinition(id), new ProductMetadata(title, title, "USD", price));
			product.availableToPurchase = true;
			return product;
		}

		internal class Controller : IStoreController {
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			internal Controller(IStoreListener listener, Product[] items) { this.listener = listener; products = new ProductCollection(items); }

			public void InitiatePurchase(Product product) {
				string name = product.definition.id;
				if (pay) {
					ServiceLog.Say("[IAP] purchase " + name + ": paid (test)");
					NextFrame(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
				} else {
					ServiceLog.Say("[IAP] purchase " + name + ": store answered unpaid (UserCancelled)");
					NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
				}
			}
		}

		internal class Extensions : IExtensionProvider, IAppleExtensions {
			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default; }
			public void RestoreTransactions(Action<bool> callback) {
				ServiceLog.Say("[IAP] restore transactions: store answered false (nothing to restore)");
				callback?.Invoke(false);
			}
		}

		// The store's answer comes on the next frame, as a store sheet would close.
		static readonly List<Action> pending = new List<Action>();
		static void NextFrame(Action a) { pending.Add(a); }
		static void Flush(float dt) {
			if (pending.Count == 0) return;
			var now = pending.ToArray();
			pending.Clear();
			foreach (var a in now) {
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
