/*
 * Wraps the in-app billing plugin for four store actions: buying a drink pack, consuming a pack's
 * purchase, buying the tip product, and restoring purchases into pack ownership. Each public
 * method connects to the billing service, does its work, and disconnects before returning on every
 * path that reached the connection. Failures come back as false, or null for restore, with a short
 * message for generic errors and for the codes TryGetMessageForPurchaseException maps to text.
 * RestorePurchases alone retries the connection and writes IsOwnedByUser on pack contexts.
 */
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Context.BarBackContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using BarBack.Common.Enum;

namespace BarBack.Utility
{
    public static class BillingUtility
    {
        /// <summary>
        /// Store product ID that TipTheBarBackAsync passes to PurchaseAsync; the tip has no model
        /// object carrying its ID.
        /// </summary>
        private static string PRODUCT_ID_TIP = "barback_tip";
        /// <summary>
        /// purchase pack async
        /// </summary>
        /// <param name="pack">pack being purchased</param>
        /// <returns>purchase result</returns>
        public static async Task<bool> PurchasePackAsync(IDrinkPack pack)
        {
            // Rejected before any billing connection: no pack, a pack already owned, or a custom
            // pack. This return sits outside the try, so no disconnect runs, and none is needed.
            if (pack == null || pack.IsOwnedByUser || pack.Type == DrinkPackType.Custom)
            {
                return false;
            }

            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }

                var purchase = await billing.PurchaseAsync(pack.ProductID, ItemType.InAppPurchase);
                if (purchase == null)
                {
                    return false;
                }

                // Any state other than Purchased, such as a pending payment, returns false and
                // leaves the purchase unacknowledged.
                if (purchase.State != PurchaseState.Purchased)
                {
                    return false;
                }

                // Acknowledging happens only after the Purchased check; if it throws, the catch
                // blocks below return false for the whole call.
                await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken); 
            
                // successful
                return true;
            }
            catch (InAppBillingPurchaseException ex)
            {
                // Only error codes with a mapped message show a message; any other code returns
                // false with nothing shown.
                if (TryGetMessageForPurchaseException(ex, out string message) && !string.IsNullOrWhiteSpace(message))
                {
                    MessageUtility.ShortMessage(message);
                }
                return false;
            }
            catch (Exception)
            {
                MessageUtility.ShortMessage("Something went wrong while connecting to billing. Please try again later");
                return false;
            }
            finally
            {
                // Runs after every return inside the try, including the early false results, so
                // each connect attempt is paired with a disconnect.
                await billing.DisconnectAsync();
            }
        }

        public static async Task<bool> ConsumePackAsync(BarBackDrinkPackContext context)
        {
            // Only contexts marked as owned are consumed; this method returns the store result and
            // leaves context.IsOwnedByUser unchanged, so any ownership update is up to the caller.
            if (context == null || !context.IsOwnedByUser)
            {
                return false;
            }

            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }
                
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                // Picks the first in-app purchase whose ProductId equals the model's ProductID by
                // case-sensitive string comparison; a purchase with a null ProductId throws here
                // and lands in the generic catch.
                var purchase = purchases.Where(x => x.ProductId.Equals(context.Model.ProductID)).FirstOrDefault();
                if (purchase != null)
                {
                    // Returns whatever the store reports for consumption of the matched purchase's
                    // token.
                    return await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                }

                return false;
            }
            catch (InAppBillingPurchaseException ex)
            {
                if (TryGetMessageForPurchaseException(ex, out string message) && !string.IsNullOrWhiteSpace(message))
                {
                    MessageUtility.ShortMessage(message);
                }
                return false;
            }
            catch (Exception)
            {
                MessageUtility.ShortMessage("Something went wrong while connecting to billing. Please try again later");
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Buys and then consumes the tip product; unlike pack purchase there is no precondition
        /// check and no acknowledgement call.
        /// </summary>
        public static async Task<bool> TipTheBarBackAsync()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }

                var purchase = await billing.PurchaseAsync(PRODUCT_ID_TIP, ItemType.InAppPurchase);
                if (purchase == null)
                {
                    return false;
                }

                if (purchase.State == PurchaseState.Purchased)
                {
                    // special case for iOS, test product is consumable but we are unable to 
                    // consume the purchase and purchases might return as empty. not sure why
                    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                    {
                        return true;
                    }

                    // utilize the purchase used for consumption
                    return await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);                                     
                }

                // purchase failed
                return false;
                
            }
            catch (InAppBillingPurchaseException ex)
            {
                if (TryGetMessageForPurchaseException(ex, out string message) && !string.IsNullOrWhiteSpace(message))
                {
                    MessageUtility.ShortMessage(message);
                }
                return false;
            }
            catch (Exception)
            {
                MessageUtility.ShortMessage("Something went wrong while connecting to billing. Please try again later");
                return false;
            }
            finally
            {
                await billing.DisconnectAsync();
            }

        }
        /// <summary>
        /// Restore purchases
        /// </summary>
        /// <returns>Number of purchased restored. If null, an error occurred.</returns>
        public static async Task<int?> RestorePurchases()
        {
            // count ends up as the number of packs newly switched to owned, not the number of
            // purchases the store returned.
            int count = 0;
            bool retrieveSuccess = false;
            // Up to ten tries with a 250 ms pause after each failure, so a service that never
            // connects costs about 2.5 seconds of waiting before null is returned.
            const int RETRY_ATTEMPTS = 10;
            int attempts = 0;
            IInAppBilling billing = null;
            IEnumerable<InAppBillingPurchase> purchases = null;

            // attempt to get purchases because service may not have loaded in quite yet,
            // especially on windows when closing and reopening app
            while (!retrieveSuccess && attempts < RETRY_ATTEMPTS)
            {
                try
                {
                    billing = CrossInAppBilling.Current;
                    var connected = await billing.ConnectAsync();
                    if (!connected)
                    {
                        // A refused connection is thrown so it takes the same disconnect-and-retry
                        // path as a real exception.
                        throw new Exception();
                    }

                    purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    retrieveSuccess = true;
                }
                catch
                {
                    // billing is still null only when CrossInAppBilling.Current threw on the first
                    // try; later tries keep the previous instance.
                    if (billing != null)
                    {
                        await billing.DisconnectAsync();
                    }

                    // buffer between tries
                    attempts++;
                    await Task.Delay(250);
                }
            }

            // Reached after ten failed tries; null tells the caller an error occurred, as distinct
            // from a restore of zero packs.
            if (!retrieveSuccess || purchases == null || billing == null)
            {
                if (billing != null)
                {
                    await billing.DisconnectAsync();
                }

                // return error result
                return null;
            }

            try
            {
                List<string> restoredPurchasedProducts = new List<string>();
                // Collects the product IDs of purchases in the Purchased state and acknowledges
                // any not yet acknowledged, before ownership is touched.
                foreach (var purchase in purchases)
                {
                    if (purchase.State != PurchaseState.Purchased)
                    {
                        continue;
                    }

                    restoredPurchasedProducts.Add(purchase.ProductId);

                    // in-app product purchases are already acknowledged programmatically by the plugin
                    // but this is required for android subscriptions as well as localhost android apps (debug builds)
                    if (!purchase.IsAcknowledged)
                    {
                        await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    }
                }

                // Every pack context from the flyweight is reconciled against the restored IDs.
                var packContextList = FlyweightManager.GetContextFlyweight<BarBackDrinkPackContext, BarBackDrinkPack>().GetAll();
                foreach (var packContext in packContextList)
                {
                    // Non-store, unreleased, free and custom packs are skipped, so their
                    // IsOwnedByUser is never changed here.
                    if (!packContext.Model.IsStoreItem || !packContext.Model.IsReleased || packContext.Model.Type == DrinkPackType.Free || packContext.Model.Type == DrinkPackType.Custom)
                    {
                        continue;
                    }

                    var isRestoredPurchase = restoredPurchasedProducts.Contains(packContext.Model.ProductID);
                    // Example: eligible packs A, B and C, restored IDs A and C, user owning B and
                    // C. A becomes owned and count is 1, B loses ownership uncounted, C is
                    // unchanged, so 1 is returned.
                    if (isRestoredPurchase && !packContext.IsOwnedByUser)
                    {
                        packContext.IsOwnedByUser = true;
                        count++;
                    }
                    else if (!isRestoredPurchase && packContext.IsOwnedByUser)
                    {
                        packContext.IsOwnedByUser = false;
                    }
                }
                return count;
            }
            catch (InAppBillingPurchaseException ex)
            {
                if (TryGetMessageForPurchaseException(ex, out string message) && !string.IsNullOrWhiteSpace(message))
                {
                    MessageUtility.ShortMessage(message);
                }
                // An exception in the acknowledge or reconcile phase returns null, and packs
                // already updated before it stay updated.
                return null;
            }
            catch (Exception)
            {
                MessageUtility.ShortMessage("Something went wrong while connecting to billing. Please try again later");
                return null;
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Leaves message empty and returns false for a null exception or any PurchaseError not
        /// listed below, so callers show nothing for those codes.
        /// </summary>
        private static bool TryGetMessageForPurchaseException(InAppBillingPurchaseException e, out string message)
        {
            message = string.Empty;
            if (e == null)
            {
                return false;
            }

            switch (e.PurchaseError)
            {
                case PurchaseError.BillingUnavailable:
                case PurchaseError.AppStoreUnavailable:
                case PurchaseError.ServiceUnavailable:
                    message = "Billing is currently not available. Check your connection and try again";
                    break;
                case PurchaseError.PaymentInvalid:
                    message = "Payment invalid. Please try again.";
                    break;
                case PurchaseError.PaymentNotAllowed:
                    message = "Payment is not enabled/allowed. Please try again.";
                    break;
                case PurchaseError.AlreadyOwned:
                    message = "You already own this!";
                    break;
                case PurchaseError.ItemUnavailable:
                    message = "Unable to make purchase: item is not yet available";
                    break;
            }

            return !string.IsNullOrEmpty(message);
        }
    }
}
