/*
 * What an IDoAct performs: nothing in the game implements or calls IDoAct yet, so it carries no
 * data of its own.
 */
public class DoActData
{
}
