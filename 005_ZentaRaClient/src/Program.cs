/*
 * Entry point for the client program; Main receives arguments but does nothing with them.
 */
using ZentaRa.Model;
using ZentaRa.Play;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
