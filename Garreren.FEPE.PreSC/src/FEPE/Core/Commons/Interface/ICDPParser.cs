/*
 * Contract that pulls document data (CDP) and totals out of UBL 2.0 invoices, credit notes and
 * debit notes, then combines the two into a hash record.
 */
using Common.Entities;

namespace FEPE.Core.Commons.Interface
{
    public interface ICDPParser
    {
        CDP GetCDPToInvoice(UBL20.InvoiceType invoice);
        CDP GetCDPToCreditNote(UBL20.CreditNoteType creditNote);
        CDP GetCDPToDebitNote(UBL20.DebitNoteType debitNote);

        CDPTotales GetCDPTotalesToInvoice(UBL20.InvoiceType invoice);
        CDPTotales GetCDPTotalesToCreditNote(UBL20.CreditNoteType creditNote);
        CDPTotales GetCDPTotalesToDebitNote(UBL20.DebitNoteType debitNote);

        HashSUNAT GetHash(CDP cdp, CDPTotales cdpTotales);
    }
}
