using System;
using UnityEngine;
using UnityEngine.Purchasing;

/* 
 * IAP 기능을 구현하기 위해 IStoreListener 인터페이스 구현 필수
 */
public class Purchaser : Singleton<Purchaser>, IStoreListener
{
    /// <summary>
    /// The store handles are static, so the initialized store is shared by every instance. Start
    /// initializes only while it is null.
    /// </summary>
    static IStoreController m_StoreController;          // 초기화된 유니티 구매 시스템
    static IExtensionProvider m_StoreExtensionProvider; // 플랫폼 별 구매 시스템

    public const string productId1 = "coin1";
    public const string productId2 = "coin2";
    public const string productId3 = "coin3";
    public const string productId4 = "test_item";
    public const string productId5 = "noads";

    public GameObject[] coinEventAniSet;                // InAppEventAni of the 40, 120 and 350 coin packs
    /// <summary>
    /// Indexed by coinEventNum: 0, 1 and 2 for productId1 to productId3. coinEventAniSet must line
    /// up, with at least 3 entries.
    /// </summary>
    int[] coinNumSet = { 40, 120, 350 };
    int coinEventNum;

    void Start()
    {
        // 최초 1회 실행
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /* 구매 시스템 초기화 */
    public void InitializePurchasing()
    {
        // 이미 초기화 되있으면 진행 X
        if (IsInitialized())
        {
            return;
        }

        // 기능을 개발한 회사에서 개발한 모듈을 이용.
        var module = StandardPurchasingModule.Instance();

        // 모듈을 이용한 구성 개체 생성
        var builder = ConfigurationBuilder.Instance(module);
                
        // Each product uses the same id on both stores.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs{{productId1, AppleAppStore.Name},
                                                                      {productId1, GooglePlay.Name},});

        builder.AddProduct(productId2, ProductType.Consumable, new IDs{{productId2, AppleAppStore.Name},
                                                                      {productId2, GooglePlay.Name},});

        builder.AddProduct(productId3, ProductType.Consumable, new IDs{{productId3, AppleAppStore.Name},
                                                                      {productId3, GooglePlay.Name},});
                                
        builder.AddProduct(productId4, ProductType.Consumable, new IDs{{productId4, AppleAppStore.Name},
                                                                      {productId4, GooglePlay.Name},});

        // Only noads is NonConsumable, so the store treats it as owned once. The coin packs can be
        // bought repeatedly.
        builder.AddProduct(productId5, ProductType.NonConsumable, new IDs{{productId5, AppleAppStore.Name},
                                                                      {productId5, GooglePlay.Name},});

        // 구성한 IAP를 Stroe에 등록
        // 등록하는 과정에서 결과를 알려주는 개체를 (this)받음. 
        // 초기화가 완료되면 IStoreListener의 OnInitialized
        // 실패했으면 OnInitializeFailed 함수를 호출.
        UnityPurchasing.Initialize(this, builder);
    }

    public void Coin1Buy()
    {
        BuyProductID(productId1);
    }

    public void Coin2Buy()
    {
        BuyProductID(productId2);
    }

    public void Coin3Buy()
    {
        BuyProductID(productId3);
    }

    public void NoAdsBuy()
    {
        BuyProductID(productId5);
    }

    /* 제품 구매(소모품) */
    private void BuyProductID(string productId)
    {
        // 구매 과정을 실행하기 전, 초기화 여부와 초기화된 내용 중 
        // 원하는 구매 과정(productId)이 있는지 확인.
        try
        {
            // Until OnInitialized has run, purchase requests only log and return.
            if (IsInitialized())
            {
                // 원하는 productId가 있는지 확인.
                Product product = m_StoreController.products.WithID(productId);

                // productID가 있고 구매 가능한 상태라면
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    
                    // 구매 절차에 들어감.
                    // 과정이 완료되면 IStoreListener 인터페이스 내부 
                    // ProcessPurchase 함수 or OnPurchaseFailed 함수 호출.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    // productId가 없거나 구매 가능한 상태가 아닐 때.
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                //초기화가 되어있지 않을 때 오류 문구 출력.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /*
        등록한 IAP 복구
    */
    public void RestorePurchases()
    {
        // 초기화 되지 않았다면 복구를 실행시키지 않음.
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // iOS OS 또는 앱스로어일 때만 복원 기능 제공. 
        // 구글 플레이의 경우 Unity 자동으로 복원을 함.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            //  iOS or OSX system of Apple
            Debug.Log("RestorePurchases started ...");

            // 기능 요청 Appstore(OS)에서 비동기 호출 제공.
            // 인자로 넘긴 delegate는 복원 결과가 나오면 호출됨.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restore is requested only on Apple players. The callback reports whether the request
            // succeeded; restored products arrive through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // 그 외 다른 OS에서 진행 x
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /*
        IStoreListener 인터페이스 내부 함수 정의
    */

    // IStoreListener의 초기화된 정보가 넘어왔을 때 로직.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Both handles are set together, which is what IsInitialized checks.
        Debug.Log("OnInitialized: PASS");

        // IAP 초기화 과정에서 생성된 개체
        m_StoreController = controller;

        // 환경 구축 과정에서 생성된 개체
        m_StoreExtensionProvider = extensions;
    }

    // IStroeListener의 초기화 실패했을 때 로직
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /*
        Complete : IAP와 연동이 정상적으로 이루어짐
    */
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // productId4 grants nothing. Ids not listed here also fall through to the cloud save.
        switch(args.purchasedProduct.definition.id)
        {
            case productId1:
            {
                coinEventNum = 0;
                GetCoinEvent();
                break;
            }

            case productId2:
            {
                coinEventNum = 1;
                GetCoinEvent();
                break;
            }

            case productId3:
            {
                coinEventNum = 2;
                GetCoinEvent();
                break;
            }
            
            case productId4:
            {
                break;
            }
            
            case productId5:
            {
                // The "AdOff" flag is written to disk before ads are turned off.
                PlayerPrefs.SetInt("AdOff", 1);
                PlayerPrefs.Save();
                GPGSMng.GetInstance.AdmobOff();
                break;
            }
        }
        
        // Runs after every purchase, test_item included. Returning Complete tells Unity IAP the
        // purchase is finished so it is not delivered again, so all grants must happen before this
        // point.
        GPGSMng.GetInstance.SaveToCloud();
        // IAP에 도달함
        return PurchaseProcessingResult.Complete;
    }

    //구매가 실패했을 때
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    private void GetInAppItemEvent()
    {
    }

    public void GetInAppItemEventStart()
    {
        // Closes the shop before the coin animation is spawned.
        DataBase.GetInstance.coinView.inAppShop.GetComponent<InAppShop>().myObjSetActiveFalse();
        // coinEventNum must already have been set by ProcessPurchase.
        GameObject eventObj = Instantiate(coinEventAniSet[coinEventNum]);
        // Passing false keeps the prefab's local layout under the new parent instead of its world
        // position.
        eventObj.transform.SetParent(DataBase.GetInstance.coinView.transform.parent, false);
    }

    public void GetCoinEvent()
    {
        // A missing "Coin" key reads as 0. For example, 40 coins plus the 120 pack gives 160.
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + coinNumSet[coinEventNum]);
        PlayerPrefs.Save();
        GetInAppItemEventStart();
    }

    private void GetCoinEventAni()
    {
    }
}
