/* Stand-in for the iOS StoreKit billing plug-in behind AppleIAP: always answers unpaid. */
#include <stdbool.h>

void InitIAPManager(void)
{
}

bool IsProductAvailable(void)
{
    return false;
}

void RequstProductInfo(const char *s)
{
    (void)s;
}

void BuyProduct(const char *s)
{
    (void)s;
}
