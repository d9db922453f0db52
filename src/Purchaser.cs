/*
 * Registers a fixed catalog of consumable products with Unity Purchasing at startup and credits
 * Saver when a purchase is processed: each product id names a resource and an amount, and the
 * matching case adds that amount to health, heinz or money. One instance persists across scenes.
 * Purchases can start only after OnInitialized has stored the controller, and failed purchases are
 * logged and passed to DataController. GetHtmlFromUri is a separate helper that fetches up to the
 * first 80 characters of a page.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener {
    // Unity Purchasing 로드 UnityPurchasing.Initialize를 한 후 Transactions에 대한 액세스 권한을 제공합니다.
    private IStoreController _controller;
    // 컨트롤러에는 공급 업체별 초기화 및 구매 프로세스를 제공하는 Extension 공급자에 대한 액세스 권한이 있습니다.
    private IExtensionProvider extensions;
    public static string googleHttp = "http://google.com";

    public static Purchaser instance;

    private IStoreController controller {
        get { return _controller; }
        set { _controller = value; }
    }

    void Awake() {
        if (instance == null) {

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);


        // Each id added here needs a matching case in ProcessPurchase, or a completed purchase
        // credits nothing.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("health.10", ProductType.Consumable);
        builder.AddProduct("health.24", ProductType.Consumable);
        builder.AddProduct("health.60", ProductType.Consumable);
        builder.AddProduct("health.120", ProductType.Consumable);

        builder.AddProduct("heinz.15", ProductType.Consumable);
        builder.AddProduct("heinz.36", ProductType.Consumable);
        builder.AddProduct("heinz.90", ProductType.Consumable);
        builder.AddProduct("heinz.160", ProductType.Consumable);

        builder.AddProduct("money.1000", ProductType.Consumable);
        builder.AddProduct("money.3600", ProductType.Consumable);
        builder.AddProduct("money.7000", ProductType.Consumable);
        builder.AddProduct("money.10500", ProductType.Consumable);
        builder.AddProduct("money.16000", ProductType.Consumable);
        builder.AddProduct("money.25500", ProductType.Consumable);
        builder.AddProduct("money.45000", ProductType.Consumable);
        builder.AddProduct("money.100000", ProductType.Consumable);
        
        // Initialization is asynchronous; its outcome arrives in OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    public static string GetHtmlFromUri(string resource) {
        string html = String.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
                // Counts status codes from 200 to 298 as success; most other statuses already make
                // GetResponse throw, which the catch handles.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess) {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream())) {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document feel free to 
                        //adjust (probably stay under 300)
                        char[] cs = new char[80];
                        // Reads at most 80 characters, and the whole array is appended, including
                        // unfilled '\0' slots, so a successful read always returns 80 characters.
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs) {
                            html += ch;
                        }
                    }
                }
            }
        } catch {
            // Exceptions from the request or the read give an empty string; WebRequest.Create runs
            // before the try, so its exceptions reach the caller.
            return string.Empty;
        }
        return html;
    }

    /// <summary>
    /// Storing the controller here is what lets OnPurchaseClicked start purchases.
    /// </summary>
    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions) {
        Debug.Log("init PASS");
        controller = _controller;
        extensions = _extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("init FAIL");
    }


    /// <summary>
    /// Credits the amount named in the id; for example, money.3600 adds 3600 to Saver.money. An
    /// unknown id credits nothing but is still completed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        Debug.Log("PurchaseProcessingResult " + args.purchasedProduct.definition.id);

        switch (args.purchasedProduct.definition.id) {
            case "health.10": Saver.health+=10; break;
            case "health.24": Saver.health+=24; break;
            case "health.60": Saver.health+=60; break;
            case "health.120": Saver.health+=120; break;

            case "heinz.15": Saver.heinz += 15; break;
            case "heinz.36": Saver.heinz += 36; break;
            case "heinz.90": Saver.heinz += 90; break;
            case "heinz.160": Saver.heinz += 160; break;
            
            case "money.1000": Saver.money += 1000; break;
            case "money.3600": Saver.money += 3600; break;
            case "money.7000": Saver.money += 7000; break;
            case "money.10500": Saver.money += 10500; break;
            case "money.16000": Saver.money += 16000; break;
            case "money.25500": Saver.money += 25500; break;
            case "money.45000": Saver.money += 45000; break;
            case "money.100000": Saver.money += 100000; break;

            default:break;

        }
        // Complete tells Unity Purchasing the purchase is finished and should not be delivered
        // again, so the credit must already be applied above.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
        Debug.Log("OnPurchaseFailed");
        DataController.instance.purchaseFail(i, p);
    }

    public void OnPurchaseClicked(string productId) {
        // Until initialization succeeds, a click is only logged.
        if (controller != null) {
            // 위에서 초기화 프로세스를 통해 아이템을 구매하라는 요청
            controller.InitiatePurchase(productId);
        }
        else {
            Debug.Log("purchaser not init");
        }
    }
}
