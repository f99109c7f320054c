/*
 * Internal contract returning a hash string for UBL 2.0 invoices, ballots, credit notes and debit
 * notes; ballots use the invoice type.
 */
using UBL20;

namespace Garreren.FEPE.PreSC.Interface
{
    internal interface IGenerateCdp
    {
        string GetHashForInvoice(InvoiceType invoice);
        string GetHashForBallot(InvoiceType ballot);
        string GetHashForCreditNote(CreditNoteType creditNote);
        string GetHashForDebitNote(DebitNoteType debitNote);
    }
}
