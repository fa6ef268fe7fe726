/*
 * Builds a readable identifier for a help-page API entry from its HTTP method, its route path and
 * the names of its query keys. In the path before '?', slashes become dashes and braces are
 * dropped. Query key names are joined with underscores, and their dots become dashes.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Http.Description;
using System.Web;

namespace PLCCWebAPI.Areas.HelpPage
{
    public static class ApiDescriptionExtensions
    {
        /// <summary>
        /// Gets the friendly identifier for the given <see cref="ApiDescription"/>.
        /// </summary>
        /// <param name="description">The <see cref="ApiDescription"/>.</param>
        /// <returns>The friendly identifier.</returns>
        public static string GetFriendlyId(this ApiDescription description)
        {
            string path = description.RelativePath;
            // Only urlParts[0] and urlParts[1] are read, so any text after a second '?' plays no
            // part in the id.
            string[] urlParts = path.Split('?');
            string localPath = urlParts[0];
            string queryKeyString = null;
            if (urlParts.Length > 1)
            {
                string query = urlParts[1];
                // Only the key names are kept, not their values; for example,
                // "id={id}&name={name}" gives id and name.
                string[] queryKeys = HttpUtility.ParseQueryString(query).AllKeys;
                queryKeyString = string.Join("_", queryKeys);
            }

            StringBuilder friendlyPath = new StringBuilder();
            // Example: GET with "api/values/{id}?x={x}" gives "GET-api-values-id", and the block
            // below then adds "_x", making "GET-api-values-id_x".
            friendlyPath.AppendFormat("{0}-{1}",
                description.HttpMethod.Method,
                localPath.Replace("/", "-").Replace("{", String.Empty).Replace("}", String.Empty));
            if (queryKeyString != null)
            {
                friendlyPath.AppendFormat("_{0}", queryKeyString.Replace('.', '-'));
            }
            return friendlyPath.ToString();
        }
    }
}
