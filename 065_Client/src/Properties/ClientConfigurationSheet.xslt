<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <html><body><xsl:apply-templates select="//Section"/></body></html>
  </xsl:template>
  <xsl:template match="Section">
    <h2><xsl:value-of select="@Name"/></h2>
    <table>
      <xsl:for-each select="Setting">
        <tr><td><xsl:value-of select="@Name"/></td><td><xsl:value-of select="@Value"/></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
