/*
 * VIP points earned by an action: AD, for a watched rewarded ad.
 */
public enum POINT_TYPE
{
    AD = 100
}
