/*
 * Extended entity details: abstract text, homepage, wiki and image URIs.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Query
{
  public interface IExtendedProperty : IProperty
  {
    string AbstractText { get; }
    Uri HomepageUrl { get; }
    Uri WikiUrl { get; }
    IEnumerable<Uri> ImageUrls { get; }
  }
}
