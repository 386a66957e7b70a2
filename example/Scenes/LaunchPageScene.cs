/*
 * Build makes a LaunchPageManager and passes Set twelve pairs, one per store and product. Each
 * name is "store_product", so "gp_no_ads" gets the id built from gp and no_ads.
 */
using static Host;

static class LaunchPageScene
{
    public static void Build()
    {
        LaunchPageManager page = Add<LaunchPageManager>(Obj("LaunchPageManager"));
        string[] products = { "full_version", "all_content", "all_level", "no_ads" };
        foreach (string store in new[] { "ios", "gp", "amazon" })
        {
            foreach (string product in products)
            {
                Set(page, store + "_" + product, "com.pelrivik.kids." + store + "." + product);
            }
        }
    }
}
