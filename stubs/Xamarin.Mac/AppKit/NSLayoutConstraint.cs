// Stand-in for AppKit's NSLayoutConstraint (macOS host): the constraint's terms, kept by the view it is added to.
using System;
using Foundation;

namespace AppKit
{
    public class NSLayoutConstraint : NSObject
    {
        public NSObject FirstItem { get; private set; }
        public NSLayoutAttribute FirstAttribute { get; private set; }
        public NSLayoutRelation Relation { get; private set; }
        public NSObject SecondItem { get; private set; }
        public NSLayoutAttribute SecondAttribute { get; private set; }
        public nfloat Multiplier { get; private set; }
        public nfloat Constant { get; set; }

        /// <summary>
        /// Nothing is checked here, while AppKit throws for illegal terms, such as a location
        /// attribute with no second item.
        /// </summary>
        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant) =>
            new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute, NSLayoutRelation relation, nfloat multiplier, nfloat constant) =>
            Create(view1, attribute, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
    }
}
