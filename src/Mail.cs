/*
 * One mail of the player's mailbox, as MailAccessor keeps it.
 */
public class Mail
{
}
