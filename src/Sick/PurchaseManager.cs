/*
 * Sells four consumable stone packs through Unity IAP on Google Play and the Apple App Store.
 * Awake builds the product catalog and starts UnityPurchasing with this object as the store
 * listener. OnInitialized later stores the controller and extensions; until then _isInitialized is
 * false, and purchase and restorePurchases stop early. A purchase started by purchase ends in
 * ProcessPurchase or OnPurchaseFailed, and both first stop the shared indicator and set
 * GameService.is_avalable. A recognized purchase increments a saved per-product counter, adds the
 * matching number of stones and shows a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Sick{
  /// <summary>
  /// 課金に関するスクリプト
  /// </summary>
  public class PurchaseManager : MonoBehaviour, IStoreListener{
    // メモ（個別の課金ができれば、付与数の作りも固有にできる。設定し前はみんな100)
    static int consumable_item_gain_01 = 100;
    /// <summary>
    /// Stones granted per pack, matched by suffix to consumable_item_01 to 04: 100, 500, 1050 and
    /// 2250.
    /// </summary>
    static int consumable_item_gain_02 = 500;
    static int consumable_item_gain_03 = 1050;
    static int consumable_item_gain_04 = 2250;

    /// <summary>
    /// Cross-store product ids given to AddProduct; ProcessPurchase compares definition.id against
    /// these and not against the store-specific ids.
    /// </summary>
    static string consumable_item_01 = "Stone01";
    static string consumable_item_02 = "Stone02";
    static string consumable_item_03 = "Stone03";
    static string consumable_item_04 = "Stone04";

    /// <summary>
    /// Store ids registered under the Google Play name.
    /// </summary>
    static string product_consumable_item_01 = "app.flow.levels.stone01";
    static string product_consumable_item_02 = "app.flow.levels.stone02";
    static string product_consumable_item_03 = "app.flow.levels.stone03";
    static string product_consumable_item_04 = "app.flow.levels.stone04";

    /// <summary>
    /// Store ids registered under the Apple App Store name.
    /// </summary>
    static string product_consumable_item_01_ios = "app.flow.levels.stone.01";
    static string product_consumable_item_02_ios = "app.flow.levels.stone.02";
    static string product_consumable_item_03_ios = "app.flow.levels.stone.03";
    static string product_consumable_item_04_ios = "app.flow.levels.stone.04";

    const string LICENSE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    // Unity IAP連動用プロパティ
    private IStoreController controller;
    /// <summary>
    /// Set in OnInitialized; restorePurchases uses it for the Apple restore call.
    /// </summary>
    private IAppleExtensions apple_extentions;
    private IExtensionProvider extensions;
    /// <summary>
    /// Built in Awake and used only during setup.
    /// </summary>
    private ConfigurationBuilder builder;

    private CommonClasses common;

#region Initialize

    /// <summary>
    /// プロダクトを定義
    /// </summary>
    private void _setBuilderProducts() {
      // Each product maps one cross-store id to its Google Play and Apple ids; the Consumable type
      // lets the same pack be bought again and again.
      builder.AddProduct(consumable_item_01, ProductType.Consumable, new IDs{
        {product_consumable_item_01, "GooglePlay"},
        {product_consumable_item_01_ios, AppleAppStore.Name},
      });
      builder.AddProduct(consumable_item_02, ProductType.Consumable, new IDs{
        {product_consumable_item_02, "GooglePlay"},
        {product_consumable_item_02_ios, AppleAppStore.Name},
      });
      builder.AddProduct(consumable_item_03, ProductType.Consumable, new IDs {
        {product_consumable_item_03, GooglePlay.Name },
        { product_consumable_item_03_ios, AppleAppStore.Name }
      });
      builder.AddProduct(consumable_item_04, ProductType.Consumable, new IDs {
        {product_consumable_item_04, GooglePlay.Name },
        { product_consumable_item_04_ios, AppleAppStore.Name }
      });
    }

    // Use this for initialization
    void Awake() {
        this.common = GameObject.Find ("CommonClasses").transform.GetComponent<CommonClasses> ();
        // The builder must hold every product before Initialize is called, because that call reads
        // the catalog from it.
        builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
        builder.Configure<IGooglePlayConfiguration> ().SetPublicKey (LICENSE_KEY);
        _setBuilderProducts();
        // Initialization finishes asynchronously through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize (this, builder);
    }
#endregion
  /// <summary>
  /// 購入可能なプロダクトの一覧を返す
  /// </summary>
    public List<Product> getList() {
      List<Product> product_list = new List<Product>();
      // Reads controller without the _isInitialized check, so it must only be called after
      // OnInitialized has run.
      foreach (Product item in controller.products.all) {
        if (item.availableToPurchase) product_list.Add(item);
      }
      return product_list;
  }
  /// <summary>
  /// 課金を処理する（プラットフォーム(ios/android)を問わず）
  /// </summary>
    public void purchase(Product product) {
      if (!_isInitialized()) {
        return;
      }
      // A null or unavailable product only logs an error, and nothing is sent to the store.
      if (product != null && product.availableToPurchase) {
        controller.InitiatePurchase(product);
      } else {
        Debug.LogError("No Product");
      }
  }
  /// <summary>
  /// 課金を復元する
  /// </summary>
  public void restorePurchases() {
    if (!_isInitialized()) {
      common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_INIT_FAIL"));
      return;
    }
    // Restore runs only on Apple platforms here; on other platforms a fixed English ticker message
    // is shown.
    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
      Debug.Log ("RestorePurchases started ...");
      // The bool in the callback reports whether the restore request succeeded; restored purchases
      // themselves arrive through ProcessPurchase.
      apple_extentions.RestoreTransactions((result) => {
        if (result == true) {
          common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_RESTORE_SUCCESS"));
        } else {
          common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_RESTORE_FAIL"));
        }
        Debug.Log (string.Concat (new object[] {
          "RestorePurchases continuing: ",
          result,
          ". If no further messages, no purchases available to restore."
        }));
      });
    } else {
      common.ticker.add("RestorePurchases FAIL. Not supported on this platform.");
      Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }
  }

  // 課金の有効性を判断する
  private bool _isInitialized() {
    // Both fields are set together in OnInitialized, so they are null until initialization
    // succeeds.
    return controller != null && extensions != null;
  }

#region IStoreListener

  // The Unity Purchasing system has finished initialising. 
  //
  // Check whether the initialization process has succeeded. 
  // We can test if the full IStore system has been initialized.
  public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
    this.controller = controller;
    this.extensions = extensions;
    // IStoreExtensionで取得可能な拡張機能の一つ。OSのアプリストアごとに用意される。
    apple_extentions = extensions.GetExtension<IAppleExtensions>();

    Debug.Log ("IAP OnInitialized Done");
  }
  // アイテム初期化が失敗した場合、または課金不可端末がコールさせる
  public void OnInitializeFailed(InitializationFailureReason error) {
    Debug.LogError("IAP:初期化に失敗しました");
  }

  private void _commonPurchaseEnd() {
      common.indicator.stop();
      // Called on both success and failure, so the indicator is stopped whichever way the purchase
      // ends.
      GameService.is_avalable = true;
      
  }
  // ユーザが物品を購入しようとしたらこれが呼ばれる
  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
    _commonPurchaseEnd();

    Debug.Log ("IAP:ProcessPurchase" + e.purchasedProduct);
    // Ordinal comparison against the cross-store ids; for example, a Stone03 purchase raises the
    // saved count for Stone03 and grants 1050 stones.
    if ( String.Equals(e.purchasedProduct.definition.id, consumable_item_01, StringComparison.Ordinal) ) {
      _savePurchasePrefs(consumable_item_01);
      _gainStone(consumable_item_gain_01);
    } else if ( String.Equals(e.purchasedProduct.definition.id, consumable_item_02, StringComparison.Ordinal) ) {
      _savePurchasePrefs(consumable_item_02);
      _gainStone(consumable_item_gain_02);
    } else if (String.Equals(e.purchasedProduct.definition.id, consumable_item_03, StringComparison.Ordinal)) {
       _savePurchasePrefs(consumable_item_03);
      _gainStone(consumable_item_gain_03);
       } else if (String.Equals(e.purchasedProduct.definition.id, consumable_item_04, StringComparison.Ordinal)) {
    _savePurchasePrefs (consumable_item_04);
    _gainStone (consumable_item_gain_04);
    }else {
      Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition.id));
      // Pending leaves the transaction unfinished, so Unity IAP delivers it again later instead of
      // consuming it.
      return PurchaseProcessingResult.Pending;
    }
    return PurchaseProcessingResult.Complete;
  }
  // ユーザが物品を購入中断した場合にこれが呼ばれる
  public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
    _commonPurchaseEnd();
    // User cancellation gets its own ticker text; every other reason shares the generic failure
    // text.
    switch (r) {
      case PurchaseFailureReason.UserCancelled:
        common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_CANCEL"));
        Debug.Log ("purchase canceled");
        break;
      default:
        common.ticker.add(StringManager.Instance.get("TICKER_PURCHASE_EXEC_FAIL"));
        Debug.Log ("purchase failed");
        break;
    }
    Debug.LogError ("IAP: purchase fail reason:" + r);
  }

  private void _gainStone(int stone_count) {
    common.sound.play("open01");
    common.stone.gain (stone_count);

    // The replacers fill the success message with the stone word and the count, such as "500".
    string[] replacers = new string[]{StringManager.Instance.get("WORD_STONE"),stone_count.ToString()};
    DialogManager.Param dp = DialogManager.createParam();
    dp.title = StringManager.Instance.get("TICKER_PURCHASE_STONE_SUCCEED", replacers);
    dp.buttonNames = new string[]{DialogManager.OK};
    FindObjectOfType<DialogManager>().add(dp);
  }
  // 購入したプロダクトの購入回数を加算して保存する
  private void _savePurchasePrefs(string str) {
    // Counts are kept per cross-store id; for example, a stored 2 under Stone02 becomes 3.
    int count = SaveWrapper.getInt(KeyDefine.PURCHASE_COUNT_ID_ + str);
    SaveWrapper.setInt(KeyDefine.PURCHASE_COUNT_ID_ + str, count + 1);
  }

#endregion
}
}
