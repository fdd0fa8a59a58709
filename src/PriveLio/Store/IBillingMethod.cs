using System;

namespace PriveLio.Store {	
	// online commerce methods        
	public interface IBillingMethod : IDisposable {
		// Initializes the commerce. When this method is completed, callback is called with the error.
		void Initialize(Action<string> callback);
		
		// Disposes the commerce. The transactionObserver should be removed.
		void Dispose();
		
		// Purchases the product with the specified productIdentifier.
		void Purchase(string productIdentifier, bool consumable, Action<string> callback);
		
		// Restores all transactions.
		void RestoreAllTransactions(Action<string[]> callback);
		
		// Open kiosk or commerce service to buy item(use in 1001pages)
		void OpenStore();
		
		//Search keyword in store
		void SearchStore(string keyword);
	}
	
}
