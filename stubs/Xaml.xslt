<!-- Stand-in for the phone SDK's markup compiler: the rest of a view's x:Class. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="uri"/>
  <xsl:template match="/*">using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace <xsl:value-of select="substring-before(@x:Class, '.')"/>
{
    public partial class <xsl:value-of select="substring-after(@x:Class, '.')"/>
    {
<xsl:for-each select="//*[@x:Name]">        internal <xsl:value-of select="concat(local-name(), ' ', @x:Name)"/>;
</xsl:for-each>
        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("<xsl:value-of select="$uri"/>", System.UriKind.Relative));
        }
    }
}
</xsl:template>
</xsl:stylesheet>
