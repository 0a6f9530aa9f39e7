/*
 * The app store's receipt of a purchase, as Unity IAP gives it in JSON: the store, the
 * transaction id and the store's own payload.
 */
public class PurcharseReceipt
{
    public string Store;
    public string TransactionID;
    public string Payload;
}
