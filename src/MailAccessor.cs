/*
 * Holds client mail state: flags, a mail count, the mail list and new-mail ids.
 */
using System.Collections.Generic;

public class MailAccessor : DescObject
{
    public bool Inited;

    public bool IsHaveNewMail;

    public int MailAmount;

    public List<Mail> MailList = new List<Mail>();

    public List<int> NewMailList = new List<int>();

    public MailAccessor()
    {
    }

    /// <summary>
    /// Copies both flags and the count, and shares the same MailList object with origin;
    /// NewMailList keeps its own fresh empty list.
    /// </summary>
    public MailAccessor(MailAccessor origin)
    {
        this.IsHaveNewMail = origin.IsHaveNewMail;
        this.Inited = origin.Inited;
        this.MailAmount = origin.MailAmount;
        this.MailList = origin.MailList;
    }
}
