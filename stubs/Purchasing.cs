// Stands in for Unity IAP: the store here never takes payment, so every purchase fails unless a
// test's own call sets Store.AnswersPaid.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        public static bool AnswersPaid;
    }

    /// <summary>On its button's click it asks the store for productId and reports the answer.</summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Purchase);
        }

        void Purchase()
        {
            Debug.Log("Purchase asked: " + productId);
            if (Store.AnswersPaid) onPurchaseComplete.Invoke();
            else onPurchaseFailed.Invoke();
        }
    }
}
