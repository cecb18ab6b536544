/*
 * Runs Google Play in-app billing for a single product and keeps its unlock state in static flags
 * backed by PlayerPrefs. Start attaches handlers to GoogleIABManager events and then calls
 * GoogleIAB.init. A billing-supported reply sets canMakeRequests and queries the inventory, which
 * unlocks owned products. MakePurchase and RestorePurchase go through the static instance set in
 * Awake: they record workingPurchaseID, open mLocalMenu and start coroutines that call the plugin,
 * whose events then show the matching alert. The Button methods close the menu and clear
 * workingPurchaseID, and the Good and Bad ones first raise OnPurchaseFinished or OnRestoreFinished
 * with that ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPHandler : MonoBehaviour
{

    public delegate void PurchaseFinished(bool wasSuccessful, string productID);
    public static event PurchaseFinished OnPurchaseFinished;

    public delegate void RestoreFinished(bool wasSuccessful, string productID);
    public static event RestoreFinished OnRestoreFinished;

    /// <summary>
    /// The only ID in productIDS; its saved key is "UNLOCK_" followed by this string.
    /// </summary>
    public const string FULL_MODE_UNLOCK = "com.telranix.wonderschart.fullmodeunlock";


    public GameObject mLocalMenu;
    public GameObject alertProcessing;
    public GameObject alertCheckingPurchase;
    public GameObject alertCannotPurchase;
    public GameObject alertPurchaseFail;
    public GameObject alertPurchaseCancelled;
    public GameObject alertPurchaseSuccessful;
    public GameObject alertPurchaseRestored;
    public GameObject alertRestoreFailed;
    public GameObject alertPurchaseNotFound;
    public GameObject alertStoreListFail;

    /// <summary>
    /// Set to the component in Awake; the static MakePurchase and RestorePurchase reach every field
    /// through it, so they need that Awake to have run.
    /// </summary>
    public static IAPHandler i;

    /// <summary>
    /// Inspector switch: when set, Awake turns both unlock flags on in memory without writing
    /// PlayerPrefs.
    /// </summary>
    public bool UNLOCK_EVERYTHING;
    /// <summary>
    /// False until billingSupportedEvent fires; while false, both coroutines call GoogleIAB.init
    /// again instead of sending their request.
    /// </summary>
    bool canMakeRequests;

    string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    public static bool _AllUnlocked;
    static bool _isFullModeUnlocked;

    /// <summary>
    /// Product passed to the last MakePurchaseCo; the purchase-failed handler unlocks it in its
    /// forced-success branch.
    /// </summary>
    string waitingPurchaseVariable;

    static string[] productIDS = {FULL_MODE_UNLOCK};

    /// <summary>
    /// Product of the flow in progress, empty when there is none. While it is non-empty, an
    /// inventory result shows the restored or not-found alert, and the finish events report it.
    /// </summary>
    string workingPurchaseID = string.Empty;

    /// <summary>
    /// Sets both flags and saves both keys, so the next Awake reads them back as unlocked.
    /// </summary>
    public static void UNLOCKALL()
    {
        _AllUnlocked = true;
        _isFullModeUnlocked = true;
        PlayerPrefs.SetInt("UNLOCK_" + FULL_MODE_UNLOCK, 1);
        PlayerPrefs.SetInt("UNLOCKALL", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears only the all-unlocked flag and its saved key; the full-mode flag and its key keep
    /// their values.
    /// </summary>
    public static void NEVERMIND()
    {
        _AllUnlocked = false;
        PlayerPrefs.SetInt("UNLOCKALL", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Follows _AllUnlocked alone, not the full-mode purchase.
    /// </summary>
    public static bool isVRModeUnlocked
    {
        get {
            return _AllUnlocked;
        }
    }

    public static bool isFullModeUnlocked
    {
        get {
            return _isFullModeUnlocked;
        }
    }

    /// <summary>
    /// Saves the unlock key for any ID it is given, but sets the in-memory flag only for
    /// FULL_MODE_UNLOCK; any other ID is only logged.
    /// </summary>
    void UnlockProduct(string productID)
    {
        PlayerPrefs.SetInt("UNLOCK_" + productID, 1);
        PlayerPrefs.Save();
        if (productID == FULL_MODE_UNLOCK)
        {
            _isFullModeUnlocked = true;
        }
        else
        {
            Debug.Log("product ID not found:\n" + productID);
        }
    }

    /// <summary>
    /// Answers from the in-memory flag, not PlayerPrefs; any ID other than FULL_MODE_UNLOCK gives
    /// false.
    /// </summary>
    bool IsProductUnlocked(string productID)
    {
        if (productID == FULL_MODE_UNLOCK)
        {
            return _isFullModeUnlocked;
        }
        else
        {
            Debug.Log("IsProductUnlocked: couldn't find : " + productID);
            return false;
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run both flags start false.
    /// </summary>
    void Awake()
    {
        i = this;
        mLocalMenu.SetActive(false);

        _AllUnlocked = PlayerPrefs.GetInt("UNLOCKALL") == 1;
        _isFullModeUnlocked = PlayerPrefs.GetInt("UNLOCK_" + FULL_MODE_UNLOCK) == 1;

        if (UNLOCK_EVERYTHING)
        {
            _isFullModeUnlocked = true;
            _AllUnlocked = true;
        }
    }
    /// <summary>
    /// Closes the menu and every alert that HideAlertMenus covers, so the UI does not stay open
    /// while the component is disabled.
    /// </summary>
    void OnDisable()
    {
        if (mLocalMenu.activeSelf)
        {
            mLocalMenu.SetActive(false);
        }
        HideAlertMenus();
    }

    void HideAlertMenus()
    {
        if (alertProcessing.activeSelf) alertProcessing.SetActive(false);
        if (alertPurchaseFail.activeSelf) alertPurchaseFail.SetActive(false);
        if (alertPurchaseCancelled.activeSelf) alertPurchaseCancelled.SetActive(false);
        if (alertPurchaseSuccessful.activeSelf) alertPurchaseSuccessful.SetActive(false);
        if (alertPurchaseRestored.activeSelf) alertPurchaseRestored.SetActive(false);
        if (alertRestoreFailed.activeSelf) alertRestoreFailed.SetActive(false);
        if (alertPurchaseNotFound.activeSelf) alertPurchaseNotFound.SetActive(false);
        if (alertCannotPurchase.activeSelf) alertCannotPurchase.SetActive(false);
        if (alertStoreListFail.activeSelf) alertStoreListFail.SetActive(false);
    }

    /// <summary>
    /// An ID rejected by productIDS.HasString is logged and ignored before any UI changes.
    /// Otherwise, old alerts are hidden first so only the new flow's alert is shown.
    /// </summary>
    public static void MakePurchase(string productID)
    {
        if (productIDS.HasString(productID) == false)
        {
            Debug.Log("BADID: " + productID);
            return;
        }
        i.HideAlertMenus();
        i.mLocalMenu.SetActive(true);
        i.workingPurchaseID = productID;
        i.StartCoroutine(i.MakePurchaseCo(productID));
    }
    /// <summary>
    /// Unlike MakePurchase, the ID is not checked against productIDS; the outcome arrives through
    /// the inventory handlers in SetupListeners.
    /// </summary>
    public static void RestorePurchase(string productID)
    {
        i.workingPurchaseID = productID;
        i.HideAlertMenus();
        i.mLocalMenu.SetActive(true);
        i.StartCoroutine(i.RestorePurchaseCo(productID));
    }


    /// <summary>
    /// With no network it shows alertCannotPurchase and stops. Before billing is ready it calls
    /// init again and stops, so no purchase is sent; the inventory query that follows then shows
    /// restored or not-found for workingPurchaseID. Otherwise it calls purchaseProduct, and a
    /// purchase event follows.
    /// </summary>
    IEnumerator MakePurchaseCo(string productID)
    {
        waitingPurchaseVariable = productID;
        // Waiting one frame lets the newly opened menu draw before the checks and the plugin call.
        yield return null;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            alertCannotPurchase.SetActive(true);
            yield break;
        }

        if (canMakeRequests == false)
        {
            alertProcessing.SetActive(true);
            yield return null;
            GoogleIAB.init(key);
            yield break;
        }

        alertProcessing.SetActive(true);
        yield return null;
        GoogleIAB.purchaseProduct(productID);

    }

    IEnumerator RestorePurchaseCo(string productID)
    {
        yield return null;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            alertCannotPurchase.SetActive(true);
            yield break;
        }
        if (canMakeRequests == false)
        {
            alertProcessing.SetActive(true);
            yield return null;
            GoogleIAB.init(key);
            yield break;
        }
        // The inventory query re-reads owned products; queryInventorySucceededEvent then shows the
        // restored or not-found alert.
        alertCheckingPurchase.SetActive(true);
        yield return null;

        GoogleIAB.queryInventory(productIDS);
    }



    /// <summary>
    /// These handlers report the result to subscribers, then clear workingPurchaseID and close the
    /// menu and alerts.
    /// </summary>
    public void ButtonPurchaseGood()
    {
        if (OnPurchaseFinished != null) OnPurchaseFinished(true, workingPurchaseID);
        workingPurchaseID = string.Empty;
        mLocalMenu.SetActive(false);
        HideAlertMenus();
    }
    public void ButtonPurchaseBad()
    {
        if (OnPurchaseFinished != null) OnPurchaseFinished(false, workingPurchaseID);
        workingPurchaseID = string.Empty;
        mLocalMenu.SetActive(false);
        HideAlertMenus();
    }
    public void ButtonRestoreGood()
    {
        if (OnRestoreFinished != null) OnRestoreFinished(true, workingPurchaseID);
        workingPurchaseID = string.Empty;
        mLocalMenu.SetActive(false);
        HideAlertMenus();
    }
    public void ButtonRestoreBad()
    {
        if (OnRestoreFinished != null) OnRestoreFinished(false, workingPurchaseID);
        workingPurchaseID = string.Empty;
        mLocalMenu.SetActive(false);
        HideAlertMenus();
    }
    /// <summary>
    /// Removes every subscriber from both events without raising them, then resets like the other
    /// handlers.
    /// </summary>
    public void ButtonOtherBad()
    {
        OnPurchaseFinished = null;
        OnRestoreFinished = null;

        workingPurchaseID = string.Empty;
        mLocalMenu.SetActive(false);
        HideAlertMenus();

    }



    /// <summary>
    /// Handlers are attached before init so that a reply raised by init already has them in place.
    /// </summary>
    void Start()
    {
        SetupListeners();

        GoogleIAB.init(key);
    }


    private void SetupListeners()
    {

        // Once billing is ready, requests are sent directly, and an inventory query runs at once
        // to load owned products.
        GoogleIABManager.billingSupportedEvent += () =>
        {
            alertProcessing.SetActive(false);
            alertCheckingPurchase.SetActive(true);
            canMakeRequests = true;

            GoogleIAB.queryInventory(productIDS);
        };
        GoogleIABManager.billingNotSupportedEvent += (error) =>
        {
            alertCheckingPurchase.SetActive(false);
            alertCannotPurchase.SetActive(true);
        };


        // Purchased entries are unlocked. Cancelled and Refunded entries write 0 to the saved key,
        // which Awake reads on the next launch. Entries in any other state are ignored.
        GoogleIABManager.queryInventorySucceededEvent += (purchases, skus) =>
        {
            alertCheckingPurchase.SetActive(false);

            Debug.Log("Querey Succeed");

            for (int i = 0; i < purchases.Count; ++i)
            {
                var purchase = purchases[i];

                Debug.Log("PURCHASE STATUS:\n" + purchase);

                switch (purchase.purchaseState)
                {
                    case GooglePurchase.GooglePurchaseState.Purchased:
                        UnlockProduct(purchase.productId);
                        break;
                    case GooglePurchase.GooglePurchaseState.Cancelled:
                    case GooglePurchase.GooglePurchaseState.Refunded:
                        PlayerPrefs.SetInt("UNLOCK_" + purchase.productId, 0);
                        PlayerPrefs.Save();
                        break;
                }
            }

            // Only a pending flow gets an alert here, for example after RestorePurchase; the
            // startup query leaves the UI alone because workingPurchaseID is still empty then.
            if (workingPurchaseID != string.Empty)
            {
                if (IsProductUnlocked(workingPurchaseID))
                {
                    alertPurchaseRestored.SetActive(true);
                }
                else
                {
                    alertPurchaseNotFound.SetActive(true);
                }
            }

        };
        GoogleIABManager.queryInventoryFailedEvent += (error) =>
        {
            Debug.Log("Query Error:\n" + error);
            alertCheckingPurchase.SetActive(false);

            alertRestoreFailed.SetActive(true);
        };

        // Only logs; unlocking waits for purchaseSucceededEvent.
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += (purchaseData, signature) =>
        {
            Debug.Log("Purchase Data: " + purchaseData + "\nSignature: " + signature);
        };
        GoogleIABManager.purchaseSucceededEvent += purchase =>
        {
            alertProcessing.SetActive(false);

            UnlockProduct(purchase.productId);
            alertPurchaseSuccessful.SetActive(true);
        };

        // Errors are matched by substring in order, so a message holding both markers counts as
        // cancelled. The second branch treats the failure as a completed purchase of
        // waitingPurchaseVariable.
        GoogleIABManager.purchaseFailedEvent += (error, code) =>
        {
            alertProcessing.SetActive(false);

            if (error.Contains("1005"))
            {
                Debug.Log("Purchase Fail Error:\n" + error);
                alertPurchaseCancelled.SetActive(true);
            }
            else if (error.Contains("response: 7"))
            {
                UnlockProduct(waitingPurchaseVariable);
                alertPurchaseSuccessful.SetActive(true);

                Debug.Log("Forcing Success: Purchase Fail Error:\n" + error);
            }
            else
            {
                Debug.Log("Purchase Fail Error:\n" + error);
                alertPurchaseFail.SetActive(true);
            }
        };
    }


}
